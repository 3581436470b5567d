using AltaVex;
using AltaVex.Parts;
using UnityEngine;

/// <summary>
/// A singleton class for a ghost of a target building block.
/// It gets resized and the model is changed by request of a placing
/// state to take on the role of the target building block.
/// </summary>
public class Ghost : MonoBehaviour
{
    public static Ghost Instance { get; private set; }

    private GridObject gridObject;

    // The target building block
    private PartSO part;

    [SerializeField] private Material ghostMaterial;

    private void Awake()
    {
        // SINGLETON
        if (Instance != null && Instance != this)
        {
            // Only this component is destroyed, not its GameObject, so a second ghost object stays
            // in the scene.
            Destroy(this);
        }
        else
        {
            Instance = this;
        }
        
        // Reuses an existing GridObject and adds one only when none is there, so the ghost is
        // always tracked on the grid.
        if (!gameObject.TryGetComponent<GridObject>(out gridObject))
        {
            gridObject = gameObject.AddComponent<GridObject>();
        }
        
        // The ghost keeps moving with the cursor, so its grid object is not static.
        gridObject.IsStatic = false;
    }
    
    public Vector3Int Position
    {
        get => gridObject.Position;
        set => gridObject.Position = value;
    }
    
    public Rotation Rotation
    {
        get => gridObject.Rotation;
        set => gridObject.Rotation = value;
    }
    
    public PartSO Part
    {
        get => part;
        set
        {
            // Setting the same part again is ignored, so the model is not rebuilt on every update.
            if (part != value)
            {
                part = value;
                if (part != null)
                {
                    ChangeGridObjectChild();
                }
                else
                {
                    Hide();
                }
            }
        }
    }

    public GridView Grid
    {
        get => gridObject.Grid;
        set => gridObject.Grid = value;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        // Snapping both transforms before activating avoids one frame at the old spot; an already
        // visible ghost is left as it is.
        if(part == null || gameObject.activeSelf) return;
        gridObject.SnapTransformToTarget();
        gridObject.SnapChildTransformToTarget();
        gameObject.SetActive(true);
    }

    private void ChangeGridObjectChild()
    {
        var newChild = CreateGhost();
        
        var oldChild = gridObject.Child;
        if (oldChild != null)
        {
            // Detach before Destroy, since Destroy is deferred and the old model would remain a
            // child until the end of the frame.
            gridObject.Child = null;
            oldChild.transform.parent = null;
            Destroy(oldChild);
        }

        gridObject.Child = newChild;
        // Size follows the new part so the ghost covers the same cells as the real block.
        gridObject.Size = part.Size;
    }
    
    /// <summary>
    /// Instantiates the model of the target building block with the exception of switched material and
    /// the model being set to not be raycast hitable by the camera while the box hitbox is turned off.
    /// </summary>
    private GameObject CreateGhost()
    {
        var ghost = Instantiate(part.Prefab);
        
        var partVisual = ghost.GetComponentInChildren<PartVisuals>();
        partVisual.SetMaterial(ghostMaterial);
        // Both colliders are off so camera raycasts pass through the ghost to the grid below.
        partVisual.SetModelCollider(false);
        partVisual.SetBoxCollider(false);

        return ghost;
    }
}
