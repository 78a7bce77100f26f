using System;

namespace Shire.Android.ShireMvx
{
    /// <summary>
    /// Marks a fragment class with the frame it is added to and whether it goes on the back stack;
    /// AddFragment ignores fragments without it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FragmentPresentationAttribute : Attribute
    {
        public Type ParentType { get; }
        public int FrameResourceId { get; }
        public bool AddToBackStack { get; }

        public FragmentPresentationAttribute(Type parentType, int frameResourceId, bool addToBackStack = true)
        {
            ParentType = parentType;
            FrameResourceId = frameResourceId;
            AddToBackStack = addToBackStack;
        }
    }
}
