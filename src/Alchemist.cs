using System;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The alchemist's house in town: its main page, the list of items to create and the create page;
/// the creations made are kept in PostData until they are sent to the server.
/// </summary>
public class Alchemist : MonoBehaviour
{
    public GameObject MainContainer;
    public GameObject ListContainer;
    public GameObject CreateContainer;
    public GameObject ListGrid;
    public GameObject CostLabel;

    /// <summary>
    /// "alchemize" or another craft type, chosen on the main page.
    /// </summary>
    [HideInInspector] public string CurrentCraftType;
    [HideInInspector] public JSONArray PostData = new JSONArray();

    // Set by the tutorial, run once the page named has been reached.
    [HideInInspector] public Action AfterShowCb;
    [HideInInspector] public Action AfterEnterList;
    [HideInInspector] public Action AfterEnterCreate;

    // SKELETON
    public void Show()
    {
    }

    public void Hide()
    {
        Utils.Hide(gameObject);
    }

    // SKELETON
    public void EnterCreateItemList()
    {
    }

    // SKELETON
    public void EnterCreateByID(int id)
    {
    }

    // SKELETON
    public void RenderList()
    {
    }

    // SKELETON
    public void Create()
    {
    }
}
