/*
 * Moves the player boat forward along z and slides it between three lanes, -1, 0 and 1, set 1.7
 * apart on x. Each CharcaterUpdate call runs only while IsPlaying is true and first reads touches:
 * a horizontal swipe changes currentLine_ through TurnAniEvent and sets isMove_, and a vertical
 * one asks GameUIManager for a boost. The update then steps x toward the lane until isMove_
 * clears. Hitting a SCHANZE-tagged object plays a jump and lifts the boat in a coroutine.
 */
using UnityEngine;
using UnityEngine.UI;

using Common;

public class CharacterObj : MonoBehaviour
{
    #region Initialize Value
    /// <summary>
    /// Set by a touch's Began phase and cleared once that touch has produced a boost or a lane
    /// change, so each touch acts at most once.
    /// </summary>
    private bool isTouch_;
    private enum BOAT_MOTION
    {
        IDLE, LEFT, RIGHT, DEAD
    }
    private BOAT_MOTION eBoatMotion_;
    private float boatVelocity_;
    private bool isPlaying_;
    private bool isMove_;
    /// <summary>
    /// Kept in -1..1 by TurnAniEvent; the lane's x is currentLine_ * 1.7.
    /// </summary>
    private int currentLine_;

    [SerializeField]
    private Animator charAnimator_;
    [SerializeField]
    private Rigidbody rigidBody_;

    private Touch clickTouchPos_ = new Touch();
    /// <summary>
    /// Screen-pixel distance that a vertical swipe must exceed to count as a boost.
    /// </summary>
    private float slideInputValue_ = 100.0f;
    #endregion

    #region Getter And Setter
    public float BoatVelocity { get { return boatVelocity_; } }
    public bool IsPlaying { get { return isPlaying_; } set { isPlaying_ = value; } }
    public int CurrentLine { get { return currentLine_; } }
    #endregion

    #region Init
    public void InitBoat()
    {
        Common.Utils.InitTransform(this.transform);
        this.transform.localPosition = new Vector3(0.0f, 5.0f, 0.0f);
        boatVelocity_ = 20.0f;
        currentLine_ = 0;
        rigidBody_.useGravity = true;
        isTouch_ = false;
    }
    public void CharDead() 
    {
        IsPlaying = false;
        rigidBody_.useGravity = false;
    }
    #endregion
    public void CharcaterUpdate()
    {
        if (!isPlaying_ || eBoatMotion_ == BOAT_MOTION.DEAD) return;
        InputProcess();

        // With boatVelocity_ at 20, lateral speed is about 14.3 units per second, roughly 0.24 per
        // frame at 60 fps.
        float speedX = boatVelocity_ / 1.4f;
        Vector3 vec = transform.localPosition;
        if (isMove_)
        {
            float lineWidth = 1.7f;

            // For the outer lanes the move stops on the first frame it steps toward that lane,
            // without clamping to the lane x. Only lane 0 snaps, once x is within ±0.1 or within
            // this frame's step, so a step wider than that window cannot jump over it.
            if (currentLine_ * lineWidth >= vec.x)
            {
                // Example for lane 1 from x 0: this branch runs every frame until x passes 1.7,
                // and then the else branch steps back once and clears isMove_.
                vec.x += speedX * Time.deltaTime;
                if (currentLine_ == -1)
                {
                    isMove_ = false;
                }
            }
            else if (currentLine_ * lineWidth <= vec.x)
            {
                // Example for lane -1 from x 0: this branch runs until x is at or below -1.7, and
                // then the branch above steps right once and clears isMove_.
                vec.x -= speedX * Time.deltaTime;
                if (currentLine_ == 1)
                {
                    isMove_ = false;
                }
            }

            if (currentLine_ == 0)
            {
                // The test reads the position from before this frame's step; at 60 fps snap is
                // about 0.24, so an x between -0.24 and 0.24 snaps to 0.
                float snap = Mathf.Max(0.1f, speedX * Time.deltaTime);
                if (transform.localPosition.x < snap)
                {
                    if (transform.localPosition.x > -snap)
                    {
                        vec.x = 0;
                        isMove_ = false;
                    }
                }
            }
        }

        vec.z += boatVelocity_ * Time.deltaTime;
        transform.localPosition = vec;
    }

    private void OnCollisionEnter(Collision _other)
    {
        if(_other.gameObject.tag == "SCHANZE")
        {
            charAnimator_.SetTrigger("Jump");
            StartCoroutine("JumpingObject");
        }
    }

    System.Collections.IEnumerator JumpingObject()
    {
        Vector3 move = this.transform.localPosition;
        // Raises y at boatVelocity_ + 20, which is 40 units per second by default, and ends on the
        // first frame that y reaches 4.5; a boat already at 4.5 or above is not lifted.
        while (move.y < 4.5f)
        {
            move = this.transform.localPosition;
            move.y += (boatVelocity_ + 20.0f) * Time.deltaTime;
            this.transform.localPosition = move;
            yield return null;
        }
    }

    public void UseBubble(int _bubble, bool _front = false)
    {
        if (_bubble == 0) return;
    }


    private void UpdateAnimation(BOAT_MOTION _eMotion)
    {
        switch (_eMotion)
        {
            case BOAT_MOTION.LEFT:
                // The trigger and isMove_ are set only when the lane actually changed, so a swipe
                // past an outer lane has no effect.
                if (TurnAniEvent( true))
                {
                    isMove_ = true;
                    charAnimator_.SetTrigger("Left");
                }
                break;
            case BOAT_MOTION.RIGHT:
                if (TurnAniEvent(false))
                {
                    isMove_ = true;
                    charAnimator_.SetTrigger("Right");
                }
                break;
            case BOAT_MOTION.DEAD:
            case BOAT_MOTION.IDLE:
            default:
                charAnimator_.SetTrigger( "Idle" );
                break;
        }

        eBoatMotion_ = _eMotion;
    }

    private void InputProcess()
    {
        foreach (Touch touchPos in Input.touches)
        {
            switch (touchPos.phase)
            {
                case TouchPhase.Began:
                    clickTouchPos_ = touchPos;
                    isTouch_ = true;
                    break;
                case TouchPhase.Moved:
                    if (isTouch_)
                    {
                        // MovingObject returns false once the gesture has triggered an action,
                        // which disarms this touch until the next Began.
                        isTouch_ = (MovingObject(clickTouchPos_.position, touchPos.position));
                    }
                    break;
            }
        }
    }

    private bool MovingObject(Vector3 _clickPos, Vector3 _currentPos)
    {
        // Vertical swipes are tested first, so a diagonal swipe of more than 100 pixels up or down
        // boosts instead of turning.
        float swipeY = _currentPos.y - _clickPos.y;
        if (swipeY > slideInputValue_)
        {
            int bubble = GameUIManager.instance_.BoostAction();
            UseBubble(bubble, true);
            return false;
        }

        else if (swipeY < -slideInputValue_)
        {
            int bubble = GameUIManager.instance_.BoostAction();
            UseBubble(bubble, false);
            return false;
        }

        // Computed as start minus current, so a positive value means the finger moved left; a
        // start x of 300 and a current x of 285 give 15, a left turn.
        float swipeX = _clickPos.x - _currentPos.x;

        if (swipeX > 10)
        {
            UpdateAnimation(BOAT_MOTION.LEFT);
            return false;
        }

        else if (swipeX < -10)
        {
            UpdateAnimation(BOAT_MOTION.RIGHT);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Example: at lane -1 a left request returns false and leaves the lane as it is.
    /// </summary>
    public bool TurnAniEvent( bool left_ = false)
    {
        if (left_)
        {
            if (currentLine_ > -1)
            {
                --currentLine_;
            }
            else
                return false;
        }
        else
        {
            if (currentLine_ < 1)
            {
                ++currentLine_;
            }
            else
                return false;
        }

        return true;
    }
}
