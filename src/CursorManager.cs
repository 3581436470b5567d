/*
 * Wraps Unity's Cursor.SetCursor with one public setter per serialized texture, so other
 * components can switch the pointer image to match the current state; Start begins with the normal
 * cursor.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    [SerializeField] private Texture2D normalCursor;
    [SerializeField] private Texture2D holdCursor;
    [SerializeField] private Texture2D buildingCursor;
    [SerializeField] private Texture2D cannotBuildCursor;
    [SerializeField] private Texture2D canInteractCursor;
    [SerializeField] private Texture2D UICursor;

    private void Start()
    {
        SetNormalCursor();
    }

    // Set
    private void SetCursor(Texture2D cursor)
    {
        // Every texture uses the same hotspot, 32 pixels right of and below its top-left corner,
        // so the click point sits there for each image.
        Cursor.SetCursor(cursor, new Vector2(32f, 32f), CursorMode.Auto);
    }

    // Set Method
    public void SetNormalCursor()
    {
        SetCursor(normalCursor);
    }

    public void SetHoldCursor()
    {
        SetCursor(holdCursor);
    }

    public void SetBuildingCursor()
    {
        SetCursor(buildingCursor);
    }

    public void SetCannotBuildCursor()
    {
        SetCursor(cannotBuildCursor);
    }

    public void SetCanInteractCursor()
    {
        SetCursor(canInteractCursor);
    }

    public void SetUICursor()
    {
        SetCursor(UICursor);
    }
}
