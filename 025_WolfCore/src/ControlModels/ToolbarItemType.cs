/*
 * Flags for the items a toolbar shows, one bit each. Text and RightButton reuse the bits of Title
 * and RightText, so adding them sets no new bit.
 */
using System;

namespace Wolf.Core.ControlModels
{
    [Flags]
    public enum ToolbarItemType
    {
        None = 0,
        Back = 1,
        Title = 2,
        User = 4,
        Refresh = 8,
        Settings = 16,
        Quit = 32,
        CannotLogout = 64,
        Next = 128,
        Edit = 256,
        Hamburger = 512,
        Logo = 1024,
        Search = 2048,
        RightText = 4096,
        Close = 8192,
        Info = 16384,
        Text = Title,
        RightButton = RightText,
        Equipment = 131072,
        OpenSideDrawer = 262144
    }
}
