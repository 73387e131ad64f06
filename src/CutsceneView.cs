using UnityEngine;

/// <summary>
/// A story view instantiated from a prefab: a cutscene goes back to the view it came over; an
/// ending sets the game over to its ending and shows the game-over view.
/// </summary>
public class CutsceneView : MonoBehaviour
{
    public GameOverType Ending = GameOverType.None;

    public void Close()
    {
        if (Ending == GameOverType.None)
        {
            View.Instance.PreviousView.GetComponent<ViewConfiguration>().ChangeView();
        }
        else
        {
            GameplayManager.Instance.Player.GameOver = Ending;
            GameplayManager.Instance.Player.IsGameOver = true;
            View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabGameOver.Reference, true);
        }
        Destroy(gameObject);
    }
}
