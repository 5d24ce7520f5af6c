// Stand-in of DOTween: the enums of DG.Tweening (eases, loop types, rotate modes, log behaviour) and DG.Tweening.Core.Enums.
namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
}

namespace DG.Tweening.Core.Enums
{
    // The game opens this namespace and names none of its types; this one makes the namespace exist.
    public enum UpdateMode { Update, Goto, IgnoreOnUpdate }
}
