/*
 * Image scaling modes, numbered 0 to 7 in declaration order.
 */
namespace Wolf.Core.Util {

    public enum ImageScaleType {
        Center,
        CenterCrop,
        CenterInside,
        FitCenter,
        FitEnd,
        FitStart,
        FitXY,
        Matrix,
    }
}
