using System.Threading.Tasks;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class HidableController : MonoBehaviour
{
    /// <summary>
    /// How near, in world units, a player must stand to use a hiding spot.
    /// </summary>
    public const float Reach = 0.6f;

    /// <summary>
    /// Optional spots are drawn at random; required ones always spawn.
    /// </summary>
    public bool IsOptionalHidable;

    /// <summary>
    /// Game seconds that the confirm animation plays.
    /// </summary>
    public float ConfirmTime = 1f;

    private Animator _Animator;
    private TaskCompletionSource<bool> _Confirming;
    private float _ConfirmTimeLeft;

    private void Awake()
    {
        _Animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Shows the spot taken.
    /// </summary>
    public void Hide()
    {
        _Animator.Play("Hide");
    }

    /// <summary>
    /// Shows the spot free again.
    /// </summary>
    public void Unhide()
    {
        _Animator.Play("Idle");
    }

    /// <summary>
    /// Plays the spot's confirm animation.
    /// </summary>
    /// <returns>A task that completes once the animation has finished, in game time.</returns>
    public Task Confirm()
    {
        _Animator.Play("Confirm", -1, 0f);
        _ConfirmTimeLeft = ConfirmTime;
        _Confirming = new TaskCompletionSource<bool>();
        return _Confirming.Task;
    }

    // Update is called once per frame
    void Update()
    {
        if (_Confirming != null)
        {
            _ConfirmTimeLeft -= Time.deltaTime;
            if (_ConfirmTimeLeft <= 0f)
            {
                var confirming = _Confirming;
                _Confirming = null;
                confirming.SetResult(true);
            }
        }
    }

    /// <summary>
    /// Finds the hiding spot nearest to a position.
    /// </summary>
    /// <returns>The spot, or null when none lies within maxDistance.</returns>
    public static GameObject FindNearest(Vector3 position, float maxDistance)
    {
        GameObject nearest = null;
        foreach (var spot in GameObject.FindGameObjectsWithTag(Constants.HidableTag))
        {
            float distance = Vector3.Distance(spot.transform.position, position);
            if (distance <= maxDistance)
            {
                nearest = spot;
                maxDistance = distance;
            }
        }

        return nearest;
    }
}
