/*
 * Holds a building block's model, box hitbox and sound clips, and drives the animator's "Picked"
 * bool. Select and Unselect set a shared selected flag, and each game state change re-applies it,
 * so "Picked" is true only while the state is Playing and the block is selected. The handler is
 * subscribed in Start and removed in OnDestroy. Both the animator and the mesh collider may be
 * absent, and calls then skip them.
 */
using AltaVex;
using AltaVex.GameStates;
using UnityEngine;

/// <summary>
/// Collections of transform, animator and hitbox necessary for visualisation and animation of a building block.
/// </summary>
public class PartVisuals : MonoBehaviour
{
    [SerializeField] private Transform model;

    [SerializeField] private GameObject hitboxApproximation;

    [SerializeField] public AudioClip placingAudio;
    [SerializeField] public AudioClip removingAudio;

    private Animator animator;

    private MeshCollider exactHitbox;

    private bool selected;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        // The exact hitbox is only a MeshCollider on the model object itself; without one,
        // SetModelCollider does nothing.
        exactHitbox = model.GetComponent<MeshCollider>();
    }

    private void Start()
    {
        GameManager.Instance.GameStateManager.GameStateChanged += HandleGameStateChanged;
    }

    private void OnDestroy()
    {
        GameManager.Instance.GameStateManager.GameStateChanged -= HandleGameStateChanged;
    }

    private void HandleGameStateChanged(object sender, GameState e)
    {
        if (animator == null)
        {
            return;
        }

        // Leaving Playing clears "Picked" but keeps selected, so returning to Playing shows the
        // pick again.
        if (e == GameState.Playing && selected)
        {
            animator.SetBool("Picked", true);
        }
        else
        {
            animator.SetBool("Picked", false);
        }
    }

    public void SetMaterial(Material material)
    {
        // Only a MeshRenderer on the model object itself is changed, not renderers on its
        // children.
        if (model.TryGetComponent<MeshRenderer>(out var modelRenderer))
        {
            modelRenderer.material = material;
        }
    }

    public void SetBoxCollider(bool value)
    {
        hitboxApproximation.SetActive(value);
    }

    public void SetModelCollider(bool value)
    {
        if (exactHitbox != null)
        {
            exactHitbox.enabled = value;
        }
    }

    public void Select()
    {
        selected = true;
        // Animator can be missing, as for ghosts.
        if (animator != null)
        {
            animator.SetBool("Picked", true);
        }
    }

    public void Unselect()
    {
        selected = false;
        if (animator != null)
        {
            animator.SetBool("Picked", false);
        }
    }
}
