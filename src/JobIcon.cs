using UnityEngine;

/// <summary>
/// A job's icon.
/// </summary>
public class JobIcon : MonoBehaviour
{
    public UI2DSprite Image;

    public void setImage(Sprite image)
    {
        Image.sprite2D = image;
    }
}
