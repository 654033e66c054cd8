/*
 * Spawns one coloured ball under this object and moves it back and forth between -MoveWidth and
 * +MoveWidth on a DOTween loop. Start replaces any earlier ball with the prefab for color, offsets
 * it by widthPosition * MoveWidth and starts SetMove. In endless mode Start also swaps in a pooled
 * avoid area linked to the ball. SetMove chains itself one leg at a time and flips dir on each
 * leg. MoveWidth comes from its default, SetWidth or AdjustParentMapWidth, and only a value set
 * before Start affects the first offset.
 */
using UnityEngine;
using DG.Tweening;

public class BallLR : MonoBehaviour
{
    public enum BallColor
    {
        RED,
        GREEN,
        YELLOW,
        PURPLE
    }

    public enum BallDirection
    {
        LEFT,
        RIGHT
    }

    public BallColor color;
    public BallDirection dir = BallDirection.RIGHT;

    public GameObject ballRed;
    public GameObject ballGreen;
    public GameObject ballYellow;
    public GameObject ballPurple;

    public float widthPosition;

    [HideInInspector]
    public GameObject ball;

    /// <summary>
    /// Half-range of the sideways motion, and also the unit that widthPosition multiplies.
    /// </summary>
    protected float MoveWidth = 1.8f;
    public float moveDuration = 0.5f;


    protected float duration;
    protected float destination;

    /// <summary>
    /// The running tween chain; SetMove kills it before building the next one, so only one chain
    /// drives the ball.
    /// </summary>
    protected Sequence seq;

    public GameObject avoidArea;

    public virtual void Start()
    {
        if (ball != null)
        {
            Destroy(ball);
        }

        switch (color)
        {
            case BallColor.RED:
                ball = Instantiate(ballRed, transform);
                break;
            case BallColor.GREEN:
                ball = Instantiate(ballGreen, transform);
                break;
            case BallColor.YELLOW:
                ball = Instantiate(ballYellow, transform);
                break;
            case BallColor.PURPLE:
                ball = Instantiate(ballPurple, transform);
                break;
        }

        ball.transform.Translate(widthPosition * MoveWidth, 0, 0);

        SetMove();

        if (GameLogic.gameMode == GameMode.ENDLESS)
        {
            if (avoidArea != null)
            {
                // Any avoid area from an earlier Start goes back to the pool first, so repeated
                // Starts hold at most one.
                ObjectManager.Instance.PushObject("AvoidArea", avoidArea);
                avoidArea = null;
            }
            if (avoidArea == null)
            {
                GameObject avoidAreaObj = ObjectManager.Instance.GetObject("AvoidArea");
                if (avoidAreaObj != null)
                {
                    //할당 가능

                    avoidAreaObj.transform.SetParent(transform);
                    avoidAreaObj.transform.localPosition = Vector3.zero;
                    avoidAreaObj.SetActive(true);
                    avoidArea = avoidAreaObj;

                    Transform tr = avoidArea.transform.GetChild(0);
                    if (tr != null)
                    {
                        tr.GetComponent<AvoidArea>().Init();
                        tr.GetComponent<AvoidArea>().AddBall(ball);
                        ball.GetComponent<Ball>().avoidArea = tr.GetComponent<AvoidArea>();
                    }
                }
            }

        }

    }

    public virtual void SetMove()
    {
        // A zero moveDuration leaves the ball standing at its start offset.
        if (moveDuration == 0f)
        {
            return;
        }

        //좌우 움직이는 거리 계산
        destination = MoveWidth;

        // dir names the leg about to run and is then flipped for the next one; the default RIGHT
        // sends the first leg to +MoveWidth.
        if (dir == BallDirection.LEFT)
        {
            destination = -destination;
            dir = BallDirection.RIGHT;
        }
        else
        {
            dir = BallDirection.LEFT;
        }

        // Time scales with the remaining distance, so the speed stays MoveWidth / moveDuration:
        // with 1.8 and 0.5, a leg from 0 to 1.8 takes 0.5 s and the next leg, from 1.8 to -1.8,
        // takes 1.0 s.
        duration = Mathf.Abs(destination - ball.transform.localPosition.x) / MoveWidth * moveDuration;

        if (seq != null)
        {
            seq.Kill(false);
            seq = null;
        }

        seq = DOTween.Sequence().Append((ball.transform.DOLocalMoveX(destination, duration).SetEase(Ease.Linear))).AppendCallback(
            () =>
            {
                // An inactive ball ends the loop instead of scheduling another leg.
                if(ball.activeSelf)
                    SetMove();
            }
        );
    }

    public virtual void CopyObject(BallLR src)
    {
        color = src.color;
        dir = src.dir;
        widthPosition = src.widthPosition;
        moveDuration = src.moveDuration;
        src.ball = this.gameObject;
        Start();
    }




    public void AdjustParentMapWidth()
    {
        if (GameController.bInited == false)
        {
            return;
        }

        Transform tr = transform.parent;

        while (true)
        {
            // The walk stops below the root, so a Map on the root object itself is never consulted
            // and the GameLogic width is used instead.
            if (tr == transform.root || tr == null)
            {
                break;
            }

            Map map = tr.GetComponent<Map>();
            if (map != null)
            {
                MoveWidth = map.GetRoadWidth();
                return;
            }

            tr = tr.parent;
        }

        if (GameLogic.Instance != null)
        {
            MoveWidth = GameLogic.Instance.GetRoadWidth();
        }
    }

    public void SetWidth(float width)
    {
        MoveWidth = width;
    }
}
