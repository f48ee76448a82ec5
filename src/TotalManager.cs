/*
 * Applies each judgment that other code posts in the static judgment field. It updates combo,
 * score, HP and fever, spawns the matching effects, colours the hit line, redraws the digits and
 * then clears judgment to Grade.NULL. Every frame it also loads GameOver once HP is 0, raises the
 * music volume back toward full and eases the line colour toward its base. Long-note ticks build
 * up in LongCombo and become one ComboJudgment for every 20.
 */
using UnityEngine;

public class TotalManager : MonoBehaviour {
    public static Grade judgment = Grade.NULL;
    public static Grade ComboJudgment = Grade.NULL;

    public static int LongCombo;
    public static int Combo = 0;
    public static int Score = 0;

    public Sprite[] Number;
    public static GameObject ComboSprite;
    public static Vector2 ComboClearPos;
    public static float ComboClearDirection;

    public GameObject Line;

    GameObject EffectSprite;

    Transform Total_Judgment;
    Transform Total_Combo;
    Transform Total_Score;

    void Awake()
    {
        Total_Judgment = transform.FindChild("Judgment").transform;
        Total_Combo = transform.FindChild("Combo").transform;
        Total_Score = transform.FindChild("Score").transform;
    }

    /// <summary>
    /// Moves the line colour 0.03 per channel per frame toward the base (0, 0.47, 1) set in Start.
    /// Example: after a Miss turns it to (1, 0, 0), red and blue take about 34 frames and green
    /// about 16.
    /// </summary>
    void ResetLineColor()
    {
        Color col = Line.GetComponent<SpriteRenderer>().color;
        float temp = 0.03f;
        if (col.r - temp > 0)
        {
            Line.GetComponent<SpriteRenderer>().color = new Color(col.r - temp, col.g, col.b);
        }
        else
        {
            Line.GetComponent<SpriteRenderer>().color = new Color(0f, col.g, col.b);
        }

        col = Line.GetComponent<SpriteRenderer>().color;
        // Green may need to fall or rise to reach 0.47. Once it is within 0.03 it snaps to 0.47.
        if (col.g - temp > 0.47f)
        {
            Line.GetComponent<SpriteRenderer>().color = new Color(col.r, col.g - temp, col.b);
        }
        else if(col.g + temp < 0.47)
        {
            Line.GetComponent<SpriteRenderer>().color = new Color(col.r, col.g + temp, col.b);
        }
        else
        {
            Line.GetComponent<SpriteRenderer>().color = new Color(col.r, 0.47f, col.b);
        }

        col = Line.GetComponent<SpriteRenderer>().color;
        if (col.b + temp < 1)
        {
            Line.GetComponent<SpriteRenderer>().color = new Color(col.r, col.g, col.b + temp);
        }
        else
        {
            Line.GetComponent<SpriteRenderer>().color = new Color(col.r, col.g, 1);
        }
    }

    void Start()
    {
        Line.GetComponent<SpriteRenderer>().color = new Color(0, 0.47f, 1);
    }

    void Update()
    {
        // A Miss clamps HP to exactly 0, which is what lets this exact comparison succeed.
        if (GageManager.HP == 0)
        {
            Application.LoadLevel("GameOver");
        }

        // After a Miss drops the volume to 0.3, this restores it to 1 over 70 frames.
        DataManager.BGM.volume = DataManager.BGM.volume + 0.01f < 1 ? DataManager.BGM.volume + 0.01f : 1;

        // During fever the line stays white, and the per-grade colours below are skipped.
        if (GageManager.FeverMode == false)
            ResetLineColor();
        else
            Line.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);

        // The combo judgment replaces any judgment already posted this frame.
        if(LongCombo >= 20)
        {
            judgment = ComboJudgment;
            LongCombo = 0;
        }

        if (judgment != Grade.NULL)
        {
            // During fever every judgment other than Miss is applied as Perfect.
            if (GageManager.FeverMode && judgment != Grade.Miss)
                judgment = Grade.Perfect;

            // Removing the previous judgment sprite leaves only the newest one under the Judgment
            // object.
            if (Total_Judgment.childCount > 0)
                Destroy(Total_Judgment.GetChild(0).gameObject);
            switch (judgment)
            {
                case Grade.Perfect:
                    Instantiate(DataManager.judgment_Perfect, Vector2.zero, Quaternion.identity, Total_Judgment);
                    Instantiate(DataManager.NumberBlur, new Vector2(0, 0.5f), Quaternion.identity);
                    Instantiate(DataManager.NumberBlur, new Vector2(0, -0.5f), Quaternion.identity);
                    // Combo and score both cap at 99999, the largest value the five digit sprites
                    // can show.
                    if (Combo < 99999)
                        Combo++;
                    Score = Score + 20 < 99999 ? Score + 20 : 99999;
                    GageManager.HP = GageManager.HP + 0.02F < 1 ? GageManager.HP + 0.02F : 1;
                    GageManager.Fever = GageManager.Fever + 0.02F < 1 ? GageManager.Fever + 0.02F : 1;
                    if (GageManager.FeverMode == false) 
                        Line.GetComponent<SpriteRenderer>().color = new Color(0, 1, 1);
                    break;
                case Grade.Great:
                    Instantiate(DataManager.judgment_Great, Vector2.zero, Quaternion.identity, Total_Judgment);
                    Instantiate(DataManager.NumberBlur, new Vector2(0, 0.5f), Quaternion.identity);
                    Instantiate(DataManager.NumberBlur, new Vector2(0, -0.5f), Quaternion.identity);
                    if (Combo < 99999)
                        Combo++;
                    Score = Score + 15 < 99999 ? Score + 15 : 99999;
                    GageManager.HP = GageManager.HP + 0.012F < 1 ? GageManager.HP + 0.012F : 1;
                    GageManager.Fever = GageManager.Fever + 0.012F < 1 ? GageManager.Fever + 0.012F : 1;
                    if (GageManager.FeverMode == false)
                        Line.GetComponent<SpriteRenderer>().color = new Color(0, 1, 0);
                    break;
                case Grade.Good:
                    Instantiate(DataManager.judgment_Good, Vector2.zero, Quaternion.identity, Total_Judgment);
                    Instantiate(DataManager.NumberBlur, new Vector2(0, 0.5f), Quaternion.identity);
                    Instantiate(DataManager.NumberBlur, new Vector2(0, -0.5f), Quaternion.identity);
                    if (Combo < 99999)
                        Combo++;
                    Score = Score + 10 < 99999 ? Score + 10 : 99999;
                    GageManager.HP = GageManager.HP + 0.006F < 1 ? GageManager.HP + 0.006F : 1;
                    GageManager.Fever = GageManager.Fever + 0.006F < 1 ? GageManager.Fever + 0.006F : 1;
                    if (GageManager.FeverMode == false)
                        Line.GetComponent<SpriteRenderer>().color = new Color(0, 0, 1);
                    break;
                // Break still adds to combo and score but leaves HP and fever unchanged.
                case Grade.Break:
                    Instantiate(DataManager.judgment_Break, Vector2.zero, Quaternion.identity, Total_Judgment);
                    Instantiate(DataManager.NumberBlur, new Vector2(0, 0.5f), Quaternion.identity);
                    Instantiate(DataManager.NumberBlur, new Vector2(0, -0.5f), Quaternion.identity);
                    if (Combo < 99999)
                        Combo++;
                    Score = Score + 5 < 99999 ? Score + 5 : 99999;
                    if (GageManager.FeverMode == false)
                        Line.GetComponent<SpriteRenderer>().color = new Color(0.47f, 0, 1);
                    break;
                case Grade.Miss:
                    Instantiate(DataManager.judgment_Miss, Vector2.zero, Quaternion.identity, Total_Judgment);
                    Instantiate(DataManager.NumberBlur, new Vector2(0, 0.5f), Quaternion.identity);
                    Combo = 0;
                    // HP and fever each drop by 0.05 and clamp at 0.
                    GageManager.HP = GageManager.HP - 0.05f > 0 ? GageManager.HP -= 0.05f : 0;
                    GageManager.Fever = GageManager.Fever - 0.05f > 0 ? GageManager.Fever -= 0.05f : 0;
                    DataManager.BGM.volume = 0.3f;
                    if (GageManager.FeverMode == false)
                        Line.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0);
                    break;
            }

            // The digits are redrawn only when a judgment is applied, not every frame.
            float x = 0;
            float xx = 0;
            for (int i = 0; i < 5; i++)
            {
                // Uses the same digit rule as the result screen: digit i is (n mod 10^(i+1)) /
                // 10^i, and each higher digit is hidden until the value reaches that power of ten.
                Total_Combo.GetChild(i).GetComponent<SpriteRenderer>().sprite = Number[(Combo % (int)Mathf.Pow(10f, i + 1)) / (int)Mathf.Pow(10f, i)];
                Total_Score.GetChild(i).GetComponent<SpriteRenderer>().sprite = Number[(Score % (int)Mathf.Pow(10f, i + 1)) / (int)Mathf.Pow(10f, i)];
                if (i < 4)
                {
                    if (Combo >= Mathf.Pow(10f, (i + 1)))
                    {
                        Total_Combo.GetChild(i + 1).GetComponent<SpriteRenderer>().enabled = true;
                        // Each extra visible digit shifts the row right by 0.105. For Score 1234,
                        // xx becomes 0.315.
                        x += 0.105f;
                    }
                    else
                    {
                        Total_Combo.GetChild(i + 1).GetComponent<SpriteRenderer>().enabled = false;
                    }
                    if (Score >= Mathf.Pow(10f, (i + 1)))
                    {
                        Total_Score.GetChild(i + 1).GetComponent<SpriteRenderer>().enabled = true;
                        xx += 0.105f;
                    }
                    else
                    {
                        Total_Score.GetChild(i + 1).GetComponent<SpriteRenderer>().enabled = false;
                    }
                }
            }
            // The x positions are set as absolute values, so each redraw places the rows from
            // scratch.
            Total_Combo.position = new Vector2(x, Total_Combo.position.y);
            Total_Score.position = new Vector2(xx, Total_Score.position.y);
            // Clearing judgment makes each posted value apply only once.
            judgment = Grade.NULL;
        }
    }
}

/// <summary>
/// NULL means no judgment is waiting to be applied.
/// </summary>
public enum Grade
{
    Perfect, 
    Great, 
    Good, 
    Break, 
    Miss, 
    NULL
}

public enum LEVEL
{
    EASY,
    NOMAL,
    HARD,
    EXTRA
}
