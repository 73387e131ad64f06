// Stand-in for the tweening library: the scripts import its namespace and call nothing in it.
namespace DG.Tweening
{
	public static class DOTween
	{
	}
}
