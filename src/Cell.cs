using UnityEngine;

/// <summary>
/// One chip on the board. type is its kind, an index into sprites; bonus is empty or one of "x2", "x3",
/// "t15" and "t30", shown by the sprite of the first child.
/// </summary>
public class Cell : MonoBehaviour
{
    private static string[] bonuses = { "x2", "x3", "t15", "t30" };

    public Sprite[] sprites;
    public Sprite[] bonusSprites;

    public int type;
    public string bonus = "";

    public void init(bool bonus)
    {
        type = Random.Range(0, sprites.Length);
        GetComponent<SpriteRenderer>().sprite = sprites[type];
        if (bonus)
        {
            int kind = Random.Range(0, bonuses.Length);
            this.bonus = bonuses[kind];
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = bonusSprites[kind];
        }
    }

    /// <summary>
    /// Shrinks, then destroys the chip. It stays in the scene until then, tagged "destroyed" by the caller.
    /// </summary>
    public void Remove()
    {
        LeanTween.scale(gameObject, new Vector3(0.01f, 0.01f, 0.01f), 0.2f).setOnComplete(() => {
            Destroy(gameObject);
        });
    }
}
