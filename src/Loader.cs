using System;
using UnityEngine;

/// <summary>
/// Loads the big panels that open over the current screen: the story player and the battle
/// preparation, under the given parent, then runs the callback.
/// </summary>
public class Loader
{
    public static void plotPanel(GameObject parent, Action callback)
    {
        Utils.InstantiateEasy(parent, "Main/PlotPanel", go => callback());
    }

    public static void preparePanel(GameObject parent, Action callback)
    {
        Utils.InstantiateEasy(parent, "Main/PreparePanel", go => callback());
    }
}
