/*
 * Asks the server to toggle a unit's favorite flag on click, then copies the flag the server
 * returns into the stored unit and the button's sprite.
 */
using UnityEngine;
using SimpleJSON;

public class ButtonUnitFavorite : MonoBehaviour {
    public int UnitStorageID;
    void OnClick() {
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.GetUnitToggleFavorite(this.UnitStorageID),UpdateUnitFavorite);
    }

    void UpdateUnitFavorite(JSONNode data) {
        // The server's answer is used rather than flipping the local flag, so client and server
        // cannot drift apart.
        GameManager.instance.UserObj.OUnit.Unit(this.UnitStorageID).IsFavorite = data["favorite"].AsBool;
        gameObject.GetComponent<UISprite>().spriteName = data["favorite"].AsBool ? "unit_fav_yes" : "unit_fav_no";
        LoadingPanel.instance.Hide();
    }
}
