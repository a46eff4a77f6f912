using UnityEngine;

/// <summary>
/// The first tutorial battle's win screen ("Tap to continue"); a tap leads on to what the
/// tutorial's flow holds next.
/// </summary>
public class WinAnimation : MonoBehaviour
{
    private void OnClick()
    {
        // Returned to the pool before moving on, as the defeat screen is.
        MyObjectPool.instance.Recycle(gameObject);
        TutorialController.instance.Next();
    }
}
