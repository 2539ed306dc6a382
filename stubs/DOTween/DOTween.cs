// Stand-in for DOTween: only the namespace DG.Tweening is needed (a using line, no member used).
namespace DG.Tweening
{
    internal static class DOTweenNamespace { }
}
