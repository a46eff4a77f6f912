using UnityEngine;

/// <summary>
/// The arena screen; its exchange container lists the rewards that arena gems buy.
/// </summary>
public class ArenaPanel : MonoBehaviour
{
    public static ArenaPanel instance;

    public ExchangeContainer exchangeContainer;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// The exchange list of the arena screen.
    /// </summary>
    public class ExchangeContainer : MonoBehaviour
    {
        /// <summary>
        /// Draws the rows again after a purchase changed what is left to buy.
        /// </summary>
        // SKELETON
        public void ReRender()
        {
        }
    }
}
