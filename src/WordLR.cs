/*
 * Replaces any existing ball with a child instance of wordObject, gives its WordObject the
 * character and color when present, and shifts it sideways by widthPosition road widths before
 * calling SetMove.
 */
using UnityEngine;

public class WordLR : BallLR
{
    public string character;
    public ColorType colorType;
    public GameObject wordObject;

    void Start()
    {
        if (ball != null) Destroy(ball);

        ball = Instantiate(wordObject, transform);

        var wordObj = ball.GetComponent<WordObject>();
        if (wordObj != null)
        {
            wordObj.character = character;
            wordObj.colorType = colorType;
        }

        if (GameLogic.Instance != null)
            MoveWidth = GameLogic.Instance.GetRoadWidth();

        ball.transform.Translate(widthPosition * MoveWidth, 0, 0);

        SetMove();
    }

    public void CopyObject(WordLR src)
    {
        colorType = src.colorType;
        character = src.character;
        widthPosition = src.widthPosition;
        moveDuration = src.moveDuration;

        src.ball = this.gameObject;

        Start();
    }
}
