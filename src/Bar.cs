/*
 * A spawned bar whose Height and Width setters resize both its UI image and its box collider, but
 * only when the value actually changes. Extent, the half-height used by SpawnItem, follows Height.
 */
using UnityEngine;

public class Bar : SpawnItem
{
    public BoxCollider boxCollider;
    public RectTransform imageRectTransform;

    [SerializeField]
    private float height = 2.1f;
    [SerializeField]
    private float width = 0.16f;

    protected override float Extent
    {
        get
        {
            return Height * 0.5f;
        }
    }

    void OnSizeChange()
    {
        Vector2 newSize = imageRectTransform.sizeDelta;
        // The size is divided by the image's local scale so the image's rendered size equals width
        // by height.
        newSize.x = width / imageRectTransform.localScale.x;
        newSize.y = height / imageRectTransform.localScale.y;
        imageRectTransform.sizeDelta = newSize;

        // The collider is shorter than the image by 0.16; at the default height of 2.1 it is 1.94
        // tall.
        boxCollider.size = new Vector3(width, height - 0.16f /* coins' size */, 0.0f);
    }

    public float Height
    {
        get { return height; }
        set
        {
            // The serialized defaults are not pushed to the image or collider until a setter
            // assigns a different value.
            if (height != value)
            {
                height = value;
                OnSizeChange();
            }
        }
    }

    public float Width
    {
        get { return width; }
        set
        {
            if (width != value)
            {
                width = value;
                OnSizeChange();
            }
        }
    }
}
