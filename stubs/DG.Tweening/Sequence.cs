// Stand-in for DOTween's Sequence (DG.Tweening): src/ only names it in a using alias, so it has no members here.
namespace DG.Tweening
{
    public sealed class Sequence
    {
        private Sequence() { }
    }
}
