/*
 * Sets a renderer's sorting order from its position along one axis, so that objects lower down, or
 * further left, are drawn in front. The order is recomputed at most every 0.1 seconds, or only
 * once at Start.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class DepthSorter : MonoBehaviour
{
    [SerializeField]
    private SortingOrigin _SortingOrigin;

    [SerializeField]
    private int _OriginOrder = 100;

    [SerializeField]
    private float _Precision = 1f;

    [SerializeField]
    private float _OriginOffset = 0f;
    
    [SerializeField]
    private bool _RunOnlyOnce = false;

    [SerializeField]
    private SortingAxis _SortingAxis = SortingAxis.Y;

    private Renderer _Renderer;
    private readonly float _UpdateFrequency = 0.1f;
    private float _RemainingTime;

    private void Awake() {
        _Renderer = GetComponent<Renderer>();
    }

    private void Start() {
        UpdateSortOrder();
        if(_RunOnlyOnce) {
            enabled = false;
        }
    }

    private void LateUpdate() {
        UpdateSortOrder();
    }

    private void UpdateSortOrder() {
        // _RemainingTime starts at 0, so the call from Start always recomputes at once; later
        // calls are skipped until 0.1 s has passed.
        _RemainingTime = _RemainingTime - Time.deltaTime;
        if(_RemainingTime <= 0f)
        {
            _RemainingTime = _UpdateFrequency;
            var positionV2 = (Vector2)_Renderer.bounds.center;
            float width = _Renderer.bounds.size.x;
            float height = _Renderer.bounds.size.y;

            switch (_SortingOrigin) {
                case SortingOrigin.Bottom:
                    positionV2 += Vector2.down * height / 2;
                    break;
                case SortingOrigin.Top:
                    positionV2 += Vector2.up * height / 2;
                    break;
                case SortingOrigin.Left:
                    positionV2 += Vector2.left * width / 2;
                    break;
                case SortingOrigin.Right:
                    positionV2 += Vector2.right * width / 2;
                    break;
                // Any other origin uses the transform's position instead of the renderer's bounds.
                default:
                    positionV2 = transform.position;
                    break;
            }
            var depth = _SortingAxis == SortingAxis.X ? positionV2.x : positionV2.y;
            // A higher depth gives a lower order. With OriginOrder 100, Precision 1, offset 0 and
            // y 2.5, the order is (int)97.5 = 97; with Precision 0.1 it is 75.
            _Renderer.sortingOrder = (int)(_OriginOrder - depth / _Precision + _OriginOffset);
        }
    }
}
