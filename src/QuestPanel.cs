using System;
using UnityEngine;

/// <summary>
/// The quest screen and its stages.
/// </summary>
public class QuestPanel : MonoBehaviour
{
    public enum QuestStage
    {
        Prepare
    }

    public static QuestPanel instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Opens the stage; cb runs once it shows.
    /// </summary>
    // SKELETON
    public void Show(QuestStage stage, Action cb)
    {
    }
}
