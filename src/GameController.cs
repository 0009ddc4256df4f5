/*
 * Runs one timed round on a 7 by 9 board of chips: the board is built when the component is
 * enabled, the player drags across adjacent chips of the first chip's type, and releasing scores a
 * chain of three or more. Update handles input and the countdown only while time remains and the
 * game is not paused. endSearch applies bonuses, animates the points and calls moveCell, which
 * refills the emptied slots by dropping chips or by replacing them in place, as
 * GameParams.Instance.gameType selects. When time reaches zero, EndGame fills the summary menu,
 * reports the score and counts sessions for ads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

using GooglePlayGames;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Board size in slots. chip_array, the background tiles and the trace-dot pool (7 * 9 = 63)
    /// all follow it.
    /// </summary>
    private static int desk_width = 7;
    private static int desk_height = 9;
    public bool falingChips = true;
    /// <summary>
    /// Spacing in world units between slot centres. It also sets the 78 adjacency limit in Update:
    /// a diagonal neighbour is about 77.8 away, and a slot two away is 110.
    /// </summary>
    private int cell_size=55;
    private int field_offset = 10;

    /// <summary>
    /// Seconds left in the round. checkTime counts it down, and t15 and t30 bonus chips add to it.
    /// </summary>
    private float time = 90f;

    /// <summary>
    /// Static, so it keeps counting finished rounds across reloads of this scene. EndGame shows an
    /// ad on every third.
    /// </summary>
    public static float playSesionCount = 0f;

    public GameObject fieldLayer;
    public GameObject fieldPrefab;
    public GameObject chipsPrefab;
    public GameObject scorePrefab;
    public LineController traceLine;
    
    private float sesion_score;
    public Text score;
    public Text timer;

    public GameObject pauseMenu;
    public Animator _firstGameAnimator;

    public GameObject endGameMenu;
    public Animator _endGameAnimator;

    private Animator _pauseMenuAnimator;

    private Animator scoreAnimator;
    private Animator timerAnimator;

    public AudioClip[] eatAudio;

    private AudioSource soundPlay;
    private AudioSource timeAudio;
    private AudioSource dropAudio;
    private AudioSource doubleAudio;

    private bool pause = false;

    /// <summary>
    /// Chips of the chain being dragged, in drag order. Each new chip must be adjacent to the last
    /// entry.
    /// </summary>
    ArrayList line = new ArrayList();
    /// <summary>
    /// Indexed [column, row] with row 0 lowest. moveCell reads the "destroyed" tag that endSearch
    /// puts on entries.
    /// </summary>
    GameObject[,] chip_array;

    /// <summary>
    /// Zero for the first fill so chips animate at once. addCells raises it to 0.3 for every later
    /// refill.
    /// </summary>
    private float addChipDelay = 0f;
    /// <summary>
    /// Cell of the chain's first chip. Every chip added to the chain must match its type.
    /// </summary>
    private Cell lineFirstCellScript;

    private bool search = false;
    
    /// <summary>
    /// Figures for the end menu: time granted including bonuses, chips cleared and chains scored.
    /// destroyLine holds the length of the last scored chain, and moveCell uses it up as it
    /// refills.
    /// </summary>
    private float totalTime = 90f;
    private float totalCoocies = 0f;
    private float totalLine = 0f;
    private float destroyLine = 0f;

    /// <summary>
    /// Distance in the plane only, so the chips' depth of -2 doesn't count.
    /// </summary>
    protected float cellDist(Vector3 cell1, Vector3 cell2)
    {
        float x = cell1.x - cell2.x;
        float y = cell1.y - cell2.y;

        return Mathf.Sqrt(x * x + y * y);
    }

    void Start()
    {
        // Expects at least four AudioSource components on this object, in this order: time bonus,
        // drop, double, eat.
        AudioSource[] components = GetComponents<AudioSource>();
        timeAudio = components[0];
        dropAudio = components[1];
        doubleAudio = components[2];
        soundPlay = components[3];
        timerAnimator = timer.GetComponent<Animator>();
        scoreAnimator = score.GetComponent<Animator>();
        _pauseMenuAnimator = pauseMenu.GetComponent<Animator>();
        // Scales text to a 720-wide reference: a 1080-wide screen gives a 75 timer font and a 150
        // score font. Each is placed below the one above it by its font size divided by 1.1.
        timer.fontSize = (int)(50f * Screen.width / 720f);
        timer.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, timer.fontSize / -1.1f, 0);
        score.fontSize = (int)(100f * Screen.width / 720f);
        score.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, (timer.fontSize / -1.1f+score.fontSize / -1.1f), 0);
        // One dot per board slot, enough for a chain through the whole grid.
        traceLine.createDots(desk_width * desk_height);

        int minutes = (int)(time / 60);
        int seconds = (int)(time - minutes * 60);
            
        // Zero-pads minutes and seconds, so 90 seconds shows as 01:30.
        timer.text = ((minutes.ToString().Length >= 2)?minutes.ToString(): "0" + minutes.ToString()) + ":" + ((seconds.ToString().Length >= 2) ? seconds.ToString() : "0" + seconds.ToString());
        

        // On the first play the round starts paused behind the first-game panel, and SwitchPause
        // clears it.
        if (GameParams.Instance.firstPlay)
        {
            pause = true;
            _firstGameAnimator.SetBool("pause", GameParams.Instance.firstPlay);
            _firstGameAnimator.SetTrigger("play");
        }
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so the board exists before the first Update.
    /// </summary>
    void OnEnable()
    {
        addCells();
    }

    /// <summary>
    /// Builds one translucent background tile (alpha 0.1 to 0.4) and one chip for every slot.
    /// </summary>
    private void addCells()
    {
        chip_array = new GameObject[desk_width, desk_height];

        for (int i = 0; i < desk_width; i++)
        {
            for (int j = 0; j < desk_height; j++)
            {
                GameObject fieldCell = Instantiate(fieldPrefab);
                fieldCell.transform.position = new Vector3(cell_size * i + 1, cell_size * j + field_offset, 0);
                fieldCell.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, Random.Range(0.1f, 0.4f));
                fieldCell.transform.parent = fieldLayer.transform;

                addNewCell(i, j, false);
            }
        }
        addChipDelay = 0.3f;
    }

    /// <summary>
    /// Does nothing once time is up. After a first play, the first call only closes the intro panel
    /// and unpauses. Later calls toggle pause and the pause menu.
    /// </summary>
    public void SwitchPause() {
        if (time > 0f)
        {
            if (GameParams.Instance.firstPlay)
            {
                GameParams.Instance.firstPlay = false;
                this.pause = false;
                _firstGameAnimator.SetBool("pause", GameParams.Instance.firstPlay);
                _firstGameAnimator.SetTrigger("play");
            }
            else
            {
                if (this.pause)
                {
                    this.pause = false;
                }
                else
                {
                    this.pause = true;

                }
                _pauseMenuAnimator.SetBool("pause", this.pause);
                _pauseMenuAnimator.SetTrigger("play");
            }
            
        }
    }

    /// <summary>
    /// Creates a chip for slot (i, j), stores it in chip_array over whatever was there, and
    /// animates its arrival. In falling mode it drops from y = 1000 with a squash; otherwise it
    /// grows in place from near-zero scale.
    /// </summary>
    void addNewCell(int i, int j, bool bonus) {
        GameObject cell = Instantiate(chipsPrefab);
        cell.GetComponent<Cell>().init(bonus);

        if (GameParams.Instance.gameType == "falling")
        {
            cell.transform.position = new Vector3(cell_size * i, 1000, -2f);

            // Later slots take longer: i = 2, j = 3 gives 1.0 to 1.2 s.
            float animTime = 0.5f + 0.1f * j + 0.1f * i + Random.Range(0, 0.2f);

            LeanTween.moveY(cell, cell_size * j + field_offset, animTime).setEase(LeanTweenType.easeOutBounce).setDelay(addChipDelay + Random.Range(0, 0.2f));
            LeanTween.scale(cell, new Vector3(0.8f, 1.2f, 1f), animTime * 0.3f).setEase(LeanTweenType.easeInElastic).setDelay(addChipDelay).setOnComplete(() => {
                LeanTween.scale(cell, new Vector3(1f, 1f, 1f), animTime * 0.8f).setEase(LeanTweenType.easeOutElastic);
            });
        }
        else {
            cell.transform.position = new Vector3(cell_size * i, cell_size * j + field_offset, -2f);
            cell.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

            float animTime = 0.5f + 0.1f * j + 0.1f * i + Random.Range(0, 0.2f);

            LeanTween.scale(cell, new Vector3(1f, 1f, 1f), animTime).setEase(LeanTweenType.easeOutBounce).setDelay(addChipDelay + Random.Range(0.1f, 0.2f));

        }

        chip_array[i, j] = cell;
    }

    void Update()
    {
        // Input and the countdown stop together while paused or after time ends, which also keeps
        // EndGame from running a second time.
        if (time > 0 && !this.pause)
        {
            // A press on a chip starts a new chain with that chip.
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

                if (hit != null && hit.collider != null)
                {
                    search = true;
                    line.Add(hit.collider.gameObject);
                    LeanTween.scale(hit.collider.gameObject, new Vector3(0.8f, 0.8f, 0.8f), 0.2f).setOnComplete(() => {
                        LeanTween.scale(hit.collider.gameObject, new Vector3(1f, 1f, 1f), 0.4f).setEase(LeanTweenType.easeOutElastic);
                    });
                    lineFirstCellScript = hit.collider.gameObject.GetComponent<Cell>();
                    traceLine.UpdateLine(line);
                }
            }

            // Runs on every release, whether or not a chain was dragged, so moveCell runs then
            // too.
            if (Input.GetMouseButtonUp(0)) {
                endSearch();
            }

            // While dragging, the chip under the pointer is tested every frame.
            if (search)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

                    if (hit != null && hit.collider != null)
                    {
                        int index = line.IndexOf(hit.collider.gameObject);

                        // A new chip joins only if it has the first chip's type and is within 78
                        // of the last chip. With chips at rest in their slots, any of the eight
                        // neighbours is within that distance.
                        if (index < 0 && cellDist(hit.collider.gameObject.transform.position, (line[line.Count - 1] as GameObject).transform.position) < 78f)
                        {
                            Cell cell = hit.collider.gameObject.GetComponent<Cell>();
                            if (lineFirstCellScript.type == cell.type)
                            {
                                line.Add(hit.collider.gameObject);
                                LeanTween.scale(hit.collider.gameObject, new Vector3(0.8f, 0.8f, 0.8f), 0.2f).setOnComplete(() => {
                                    LeanTween.scale(hit.collider.gameObject, new Vector3(1f, 1f, 1f), 0.4f).setEase(LeanTweenType.easeOutElastic);
                                });
                                traceLine.UpdateLine(line);
                            }
                        }
                        else if (index >= 0 && index == line.Count - 2)
                        {
                            // Moving back onto the second-to-last chip undoes the last step: with
                            // chain A, B, C, touching B removes C.
                            line.RemoveAt(line.Count - 1);
                            LeanTween.scale(hit.collider.gameObject, new Vector3(0.8f, 0.8f, 0.8f), 0.2f).setOnComplete(() => {
                                LeanTween.scale(hit.collider.gameObject, new Vector3(1f, 1f, 1f), 0.4f).setEase(LeanTweenType.easeOutElastic);
                            });

                            traceLine.UpdateLine(line);
                        }
                    }
            }

            // Counts down once per unpaused frame.
            checkTime();
        }
    }

    /// <summary>
    /// Ends the drag. A chain shorter than three is dropped with no effect; a longer one is cleared
    /// and scored. In both cases the trace is cleared and moveCell runs.
    /// </summary>
    void endSearch() {
        search = false;
        if (line.Count >= 3)
        {
            totalLine += 1f;
            totalCoocies += line.Count;
            int multi = 1;

            // Each chip is tagged for moveCell. x2 and x3 chips multiply together, so one of each
            // gives 6. t15 and t30 chips add seconds to both the clock and the summary total.
            foreach (GameObject cell in line)
            {
                cell.tag = "destroyed";
                Cell cellClass = cell.GetComponent<Cell>();
                if (cellClass.bonus == "x2")
                {
                    multi *= 2;
                }
                else if (cellClass.bonus == "x3")
                {
                    multi *= 3;
                }
                else if (cellClass.bonus == "t15" && time > 0f)
                {
                    time += 15f;
                    totalTime += 15f;
                    timerAnimator.SetTrigger("anim1");
                    timeAudio.Play();
                }
                else if (cellClass.bonus == "t30" && time > 0f)
                {
                    time += 30f;
                    totalTime += 30f;
                    timerAnimator.SetTrigger("anim1");
                    timeAudio.Play();
                }
                cellClass.Remove();
            }

            destroyLine = line.Count;
            // Triangular score times ten: 3 chips give 3 * 4 / 2 * 10 = 60, and 5 chips give 150.
            // n * (n + 1) is always even, so the integer division loses nothing.
            float line_score = line.Count * (line.Count + 1) / 2 * 10;
            // The session total takes the multiplied score at once. The on-screen score changes
            // only when the floating label arrives.
            sesion_score += line_score*multi;

            // A floating label starts at the chain's last chip, shows the points and flies to the
            // score text.
            GameObject _score = Instantiate(scorePrefab);
            _score.GetComponent<TextMeshPro>().text = line_score.ToString();
            _score.transform.position = new Vector3((line[line.Count - 1] as GameObject).transform.position.x, (line[line.Count - 1] as GameObject).transform.position.y,-10);

            Vector3 random = new Vector3(Random.Range(-122f, 122f), 0, 0);

            Vector3 _to = new Vector3(score.transform.position.x, score.transform.position.y, _score.transform.position.z);

            Vector3 startPoint = Vector3.MoveTowards(_score.transform.position, _to, 0.5f)+random;
            Vector3 endPoint = Vector3.MoveTowards(_score.transform.position, _to, 0.7f) + random;

            // With no multiplier, the label pops, spins and moves to the score, then adds
            // line_score to the number parsed from the score text.
            if (multi == 1)
            {
                LeanTween.scale(_score, new Vector3(2.5f, 2.5f, 2.5f), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() => {
                    LeanTween.rotate(_score, new Vector3(0, 0, 180), 0.25f).setLoopCount(3);
                    LeanTween.scale(_score, new Vector3(1f, 1f, 1f), 0.5f);
                    LeanTween.move(_score, score.transform.position, 0.75f).setOnComplete(() => {
                        score.text = (int.Parse(score.text) + line_score).ToString();
                        scoreAnimator.SetTrigger("anim1");
                        Destroy(_score);
                    });
                });
            }
            else {
                // With a multiplier, a red xN label rises 60 units and is destroyed. Meanwhile the
                // points label counts from line_score to line_score * multi over 0.6 s, then flies
                // to the score and adds the multiplied amount.
                LeanTween.scale(_score, new Vector3(2.5f, 2.5f, 2.5f), 0.4f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() => {
                    GameObject _multi = Instantiate(scorePrefab);
                    _multi.transform.position = _score.transform.position + Vector3.forward * -1;
                    TextMeshPro tmp = _multi.GetComponent<TextMeshPro>();
                    tmp.text = "x" + multi.ToString();
                    tmp.color = new Color(0.95f, 0.05f, 0.07f, 1f);
                    LeanTween.scale(_multi, new Vector3(2f, 2f, 2f), 0.1f).setEase(LeanTweenType.easeOutBounce);
                    LeanTween.move(_multi, _multi.transform.position + Vector3.up * 60f, 0.5f).setOnComplete(()=> {
                        Destroy(_multi);
                    });
                    LeanTween.value(_score, line_score, line_score * multi, 0.6f).setOnUpdate((float val) => {
                        _score.GetComponent<TextMeshPro>().text = ((int)val).ToString(); 
                    }).setOnComplete(() => {
                        LeanTween.rotate(_score, new Vector3(0, 0, 180), 0.25f).setDelay(0.3f).setLoopCount(3);
                        LeanTween.scale(_score, new Vector3(1f, 1f, 1f), 0.5f).setDelay(0.3f);
                        LeanTween.move(_score, score.transform.position, 0.75f).setDelay(0.3f).setOnComplete(() => {
                            score.text = (int.Parse(score.text) + line_score * multi).ToString();
                            scoreAnimator.SetTrigger("anim1");
                            Destroy(_score);
                        });
                    });
                });
            }
            // Picks a random eating clip for each scored chain.
            soundPlay.clip = eatAudio[Random.Range(0, eatAudio.Length)];
            soundPlay.Play();
        }
        line.Clear();
        traceLine.ClearLine();
        traceLine.UpdateLine(line);
        moveCell();
    }

    void UpdateScore(GameObject score, float val) {
        score.GetComponent<TextMeshPro>().text = val.ToString();
    }

    /// <summary>
    /// Subtracts frame time and redraws the clock. The casts truncate, so 75.4 s shows as 01:15.
    /// </summary>
    void checkTime()
    {
        time -= Time.deltaTime;

        int minutes = (int)(time / 60);
        int seconds = (int)(time - minutes * 60);

        timer.text = ((minutes.ToString().Length >= 2) ? minutes.ToString() : "0" + minutes.ToString()) + ":" + ((seconds.ToString().Length >= 2) ? seconds.ToString() : "0" + seconds.ToString());

        if (time <= 0) {
            EndGame();
        }
    }

    /// <summary>
    /// Runs once, when the clock first reaches zero.
    /// </summary>
    void EndGame() {
        // Scores any chain still being dragged when time ran out. Its time bonuses come too late and are
        // not added, so the round stays over.
        endSearch();
        _endGameAnimator.SetBool("pause",true);
        _endGameAnimator.SetTrigger("play");

        // Relies on the menu's first four TextMeshProUGUI children being, in order, total time,
        // chips, chains and score.
        TextMeshProUGUI[] childs=endGameMenu.GetComponentsInChildren<TextMeshProUGUI>();

        TextMeshProUGUI totalText = childs[0];
        int minutes = (int)(totalTime / 60);
        int seconds = (int)(totalTime - minutes * 60);
        totalText.text = ((minutes.ToString().Length >= 2) ? minutes.ToString() : "0" + minutes.ToString()) + ":" + ((seconds.ToString().Length >= 2) ? seconds.ToString() : "0" + seconds.ToString());

        TextMeshProUGUI totalCoocieText = childs[1];
        totalCoocieText.text = totalCoocies.ToString();

        TextMeshProUGUI totalLineText = childs[2];
        totalLineText.text = totalLine.ToString();

        TextMeshProUGUI totalScoreText = childs[3];
        totalScoreText.text = sesion_score.ToString();

        PushScore();
        // Sessions 1 and 2 show nothing. The third shows an ad and resets the count.
        playSesionCount++;
        if (playSesionCount == 3)
        {
            playSesionCount = 0;
            // The count is reset even when ShowAd finds no ad ready.
            ShowAd();
        }
    }

    /// <summary>
    /// Reports the session total only when the user is signed in, to the leaderboard for the
    /// current mode. The result is only logged.
    /// </summary>
    void PushScore() {
        if (Social.localUser.authenticated)
        {
            if (GameParams.Instance.gameType == "falling")
            {
                Social.ReportScore(long.Parse(sesion_score.ToString()), GPGSIds.leaderboard_falling_cookie, (bool success) => {
                    Debug.Log(success ? "Reported score successfully" : "Failed to report score");
                });
            }
            else {
                Social.ReportScore(long.Parse(sesion_score.ToString()), GPGSIds.leaderboard_static_cookie, (bool success) => {
                    Debug.Log(success ? "Reported score successfully" : "Failed to report score");
                });
            }
        }
    }

    public void ShowAd()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    /// <summary>
    /// Refills every slot tagged "destroyed", column by column, and may make one of the new chips a
    /// bonus chip.
    /// </summary>
    void moveCell() {
        bool bonus = false;
        // The bonus chance grows with chain length. A 3-chip chain gives a chance value of 90, so
        // a 10% roll; an 8-chip chain gives 85, so 15%.
        float chance = 90f - (destroyLine - 3);
        int bonusCell = -1;
        if (Random.Range(0f, 100f)>=chance)
        {
            bonus = true;
            // bonusCell falls in 1..destroyLine. destroyLine drops by one per new chip, so the
            // chip created while it equals bonusCell is the bonus. With 4 chips cleared and
            // bonusCell 4, it is the first chip refilled.
            bonusCell = (int)Random.Range(0f, destroyLine) + 1;
        }
        for (int i = 0; i < desk_width; i++)
        {
            int update_i = 0;
            int destroy = 0;

            if (GameParams.Instance.gameType == "falling")
            {
                // spot starts at the lowest emptied row. Surviving chips above it move down into
                // consecutive rows from there.
                int spot = desk_height;
                for (; update_i < desk_height; update_i++)
                {
                    if (chip_array[i, update_i].tag == "destroyed")
                    {
                        chip_array[i, update_i] = null;
                        destroy += 1;
                        if (spot == desk_height)
                        {
                            spot = update_i;
                        }
                    }
                    else
                    {
                        // Trace for a 5-high column A, x, B, x, C with x cleared: B moves to row 1
                        // and C to row 2, leaving rows 3 and 4 empty with destroy = 2.
                        if (destroy > 0 && chip_array[i, update_i] != null)
                        {
                            if (chip_array[i, spot] != null)
                            {
                                spot += 1;
                            }
                            chip_array[i, spot] = chip_array[i, update_i];
                            chip_array[i, update_i] = null;

                            float animTime = 0.5f + 0.1f * update_i + 0.1f * i + Random.Range(0, 0.2f);

                            // The moved chip slides to its new row with the same squash used when
                            // chips first drop in.
                            LeanTween.moveY(chip_array[i, spot], spot * cell_size + field_offset, animTime).setEase(LeanTweenType.easeOutBounce).setDelay(addChipDelay);
                            GameObject cell = chip_array[i, spot];
                            LeanTween.scale(cell, new Vector3(0.8f, 1.2f, 1f), animTime * 0.3f).setEase(LeanTweenType.easeInElastic).setDelay(addChipDelay).setOnComplete(() => {
                                LeanTween.scale(cell, new Vector3(1f, 1f, 1f), animTime * 0.8f).setEase(LeanTweenType.easeOutElastic);
                            });
                            spot += 1;
                        }
                    }
                }

                // New chips fill the top destroy rows from the lowest empty one upward: rows 3
                // then 4 in the trace above.
                while (destroy > 0)
                {
                    if (bonus && bonusCell == destroyLine)
                    {
                        addNewCell(i, desk_height - destroy, true);
                    }
                    else
                    {
                        addNewCell(i, desk_height - destroy, false);
                    }
                    destroy -= 1;
                    destroyLine--;
                }
            }
            else {
                // Static mode leaves chips where they are and replaces each cleared chip in its
                // own slot, scanning each column from top to bottom.
                for (int j = desk_height - 1; j >= 0; j--) {
                    if (chip_array[i, j].tag == "destroyed") {
                        if (bonus && bonusCell == destroyLine)
                        {
                            addNewCell(i, j, true);
                        }
                        else
                        {
                            addNewCell(i, j, false);
                        }
                        destroyLine--;
                    }
                }

            }
        }
    }
}
