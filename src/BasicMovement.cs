/*
 * Moves the player along one axis at a time in LateUpdate from keyboard or D-pad input, plays the
 * matching walk or idle animation, and plays footstep audio for the tile at the destination. Start
 * must have found the Rigidbody2D, both named tilemaps and the TileAudio on the back tilemap
 * before the first LateUpdate. While CanMove is false, nothing moves, animates or fades.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class BasicMovement : MonoBehaviour
{
    public Animator animator;

    private TileAudio _TileAudio;
    private Tilemap _BaseTilemapBack;
    private Tilemap _BaseTilemapMiddle;
    private Rigidbody2D _Body;
    private float _XInput;
    private float _YInput;

    public bool CanMove { get; set; } = true;

    public float SpeedMultiplier = 1f;

    // Start is called before the first frame update
    void Start()
    {
        _Body = GetComponent<Rigidbody2D>();
        _BaseTilemapBack = GameObject.Find("baseTilemapBack").GetComponent<Tilemap>();
        _BaseTilemapMiddle = GameObject.Find("baseTilemapMiddle").GetComponent<Tilemap>();
        _TileAudio = _BaseTilemapBack.gameObject.GetComponent<TileAudio>();
    }

    /// <summary>
    /// From LateUpdate only one component is nonzero, and the ±0.01 bands keep tiny values from
    /// choosing a walk state.
    /// </summary>
    private void PlayMovementAnimation(Vector2 moveVector) {
        if(moveVector.x == 0 && moveVector.y == 0){
            // Idle goes on where it is; Play restarts it only when another state was playing.
            animator.Play("Idle");    
        }
        else if(moveVector.x < -0.01f) { 
            animator.Play("WalkLeft");
        } else if(moveVector.x >= 0.01f) {
            animator.Play("WalkRight");
        } else if(moveVector.y < -0.01f) {
            animator.Play("WalkFront");
        } else if(moveVector.y >= 0.01f) {
            animator.Play("WalkBack");
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(CanMove) { 
            // The D-pad axes are read only when both keyboard axes are exactly zero, so any
            // keyboard input overrides the controller.
            if(Input.GetAxisRaw("Horizontal") == 0 && Input.GetAxisRaw("Vertical") == 0) {
                _XInput = Input.GetAxisRaw("Controller D-Pad X");
                _YInput = Input.GetAxisRaw("Controller D-Pad Y");
            }
            else {
                _XInput = Input.GetAxisRaw("Horizontal");
                _YInput = Input.GetAxisRaw("Vertical");
            }

            // Keeps only the dominant axis, so there is no diagonal movement; on a tie such as 0.7
            // and 0.7 the vertical axis wins because the test is strictly greater.
            if(Mathf.Abs(_XInput) > Mathf.Abs(_YInput)) {
                _XInput = Utilities.NormalizeInput(_XInput);
                _YInput = 0;
            }
            else {
                _XInput = 0;
                _YInput = Utilities.NormalizeInput(_YInput);
            }

            if (_XInput != 0 || _YInput != 0) {
                Vector2 movementDirection = new Vector2(_XInput, _YInput);
                // Each frame moves SpeedMultiplier * deltaTime units, e.g. 2 * 0.02 = 0.04, so the
                // speed is SpeedMultiplier units a second at any frame rate.
                Vector2 movement = new Vector2(transform.position.x + (movementDirection.x * SpeedMultiplier * Time.deltaTime), transform.position.y + (movementDirection.y * SpeedMultiplier * Time.deltaTime));
                _Body.MovePosition(movement);
                PlayMovementAnimation(movementDirection);

                // The cell at the destination is looked up in the back tilemap first, then the
                // middle one; if neither has a tile, no TileAudio call is made and its current
                // sound is left as it is.
                var backTile = _BaseTilemapBack.GetTile(_BaseTilemapBack.WorldToCell(movement));
                if (backTile != null) {
                    _TileAudio.PlayTileAudio(backTile.name);
                }
                else {
                    var midTile = _BaseTilemapMiddle.GetTile(_BaseTilemapMiddle.WorldToCell(movement));
                    if (midTile != null) {
                        _TileAudio.PlayTileAudio(midTile.name);
                    }
                }
            }
            else {
                PlayMovementAnimation(new Vector2(0, 0));
                // Standing still fades the footstep sound out, so the next move starts it afresh.
                _TileAudio.TryFadeOutTileAudio();
            }
        }
    }
}
