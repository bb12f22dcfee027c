// Stand-in for DOTween (DG.Tweening): the enums and the callback delegate the game uses. Values keep DOTween's
// numbers, because the game also casts plain ints (from Lua and settings) to Ease and LoopType.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    // An int cast to Ease that is not listed here plays as OutQuad, DOTween's default ease.
    public enum Ease
    {
        Linear = 1, InSine = 2, InQuad = 5, OutQuad = 6, InOutQuad = 7, OutCubic = 9, OutExpo = 18,
        OutElastic = 24, InBack = 26, OutBack = 27, InBounce = 29, OutBounce = 30
    }

    // Any other int cast to LoopType plays as Restart.
    public enum LoopType { Restart = 0, Yoyo = 1 }

    public enum RotateMode { Fast = 0, LocalAxisAdd = 3 }

    public enum PathType { CatmullRom = 1 }

    public enum PathMode { Full3D = 1 }

    public enum ScrambleMode { Numerals = 4 }

    public enum AxisConstraint { None = 0, Y = 4 }
}
