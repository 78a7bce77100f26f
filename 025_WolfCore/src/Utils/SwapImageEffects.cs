namespace Wolf.Core.Utils
{
    using System;

    /// <summary>
    /// FadeIn is 3, Scale is 5 and All is 7, so every member includes Basic.
    /// </summary>
    [Flags]
    public enum SwapImageEffects
    {
        //the basic effect is there no matter what
        Basic = 1,
        FadeIn = 2 | Basic,
        Scale = 4 | Basic,
        All = Basic | FadeIn | Scale,
        Fade = FadeIn,
        Zoom = Scale,
        Translate = 8 | Basic
    }
}
