/*
 * Runs a selection roulette: Start loads the stage's dino count and finds the board's six
 * characters and marker positions, then RunningSequence moves a highlight effect around the
 * markers. The effect cycles quickly until the player presses and the index reaches a computed
 * break point, then slows so it stops on the hero index from ScenePlayMatch3. After that, the
 * chosen character is detached and given M3Bounce, the out animations play, and the scene switches
 * to ScenePlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneStoryStart : MonoBehaviour
{
    /// <summary>
    /// Seconds since the scene started, added up in FixedUpdate; only the auto-play exit reads it.
    /// </summary>
    float m_fTime;
    GameObject[] pChars = null;
    Vector3[] randomPos = null;
    Transform tDino = null;
    Transform randEff;
    GameObject pShine;
    SpriteRenderer dark;
    GameObject speakBubble;
    Animator tDino_anim;
    Animator canvas_anim;
    /// <summary>
    /// Highest selectable index, one less than the dino count; the cycle wraps past it back to 0.
    /// </summary>
    int ntype = 0;

    void Start()
    {
        // Falls back to stages/stage1 when no stage config was set, so the scene can run on its
        // own.
        JSONObject jsStageConfig = ScenePlayMatch3.jsstageconfig;
        if (jsStageConfig == null)
        {
            TextAsset textAsset = Resources.Load("stages/stage1") as TextAsset;         
            jsStageConfig = new JSONObject(textAsset.text);
        }

        if (ScenePlayMatch3.m_stage != null)
        {
            ntype = ScenePlayMatch3.m_stage.ndino-1;
        }
        else
        {
            ntype = (int)jsStageConfig.GetField("goal").GetField("n_dino").n - 1;
        }
        tDino = GameObject.Find("dino_board").transform;
        tDino_anim = tDino.GetComponent<Animator>();
        canvas_anim = GameObject.Find("Canvas").GetComponent<Animator>();

        pChars = new GameObject[6] {
            tDino.Find("CHAR_0").gameObject,
            tDino.Find("CHAR_1").gameObject,
            tDino.Find("CHAR_2").gameObject,
            tDino.Find("CHAR_3").gameObject,
            tDino.Find("CHAR_4").gameObject,
            tDino.Find("CHAR_5").gameObject
        };

        randomPos = new Vector3[]{
            tDino.Find("dino0").position,
            tDino.Find("dino1").position,
            tDino.Find("dino2").position,
            tDino.Find("dino3").position,
            tDino.Find("dino4").position,
            tDino.Find("dino5").position,
        };
        dark = transform.Find("dark").GetComponent<SpriteRenderer>();
        pShine = GameObject.Find("shine");
        pShine.SetActive(false);
        randEff = GameObject.Find("dino_random").transform;
        speakBubble = transform.Find("speak_bubble").gameObject;
        speakBubble.SetActive(false);

        setShowing();

        StartCoroutine(RunningSequence());


        Debug.Log("Dino is = " + ScenePlayMatch3.m_nTypeHeroes);
    }

    /// <summary>
    /// Indices outside 0..ntype, including the default -1 that Start passes, leave the effect where
    /// it is.
    /// </summary>
    void setShowing(int nIndex = -1)
    {
        if (nIndex >= 0 && nIndex <= ntype)
        {
            randEff.position = randomPos[nIndex] + new Vector3(0, 0, -1);
        }
    }


    IEnumerator RunningSequence()
    {
        yield return new WaitForSeconds(0.5f);

        float fTime = 0;
        int oldIndex = 0;
        bool isStop = false;

        // Wraps hero minus ntype into 0..ntype, giving the index from which exactly ntype slow
        // steps land on the hero. With ntype 5 and hero 2, -3 becomes 3, and the steps 4,5,0,1,2
        // end on 2.
        int breakIndex = ScenePlayMatch3.m_nTypeHeroes - ntype;
        if (breakIndex < 0)
            breakIndex = (ntype + 1) + breakIndex;

        // One press is enough because isStop never resets; the loop then runs on until the index
        // reaches breakIndex.
        while (!isStop || oldIndex!=breakIndex)
        {
            if (Input.GetMouseButton(0))
                isStop = true;
            

            if (fTime > 0.1f)
            {
                fTime = 0f;
                oldIndex++;
                if (oldIndex > ntype)
                {
                    oldIndex = 0;
                }
                setShowing(oldIndex);
                SoundManage.PlaySoundByName("SOUND/RANDOM_DINO");
            }

            // In auto-play the loop exits after 3 seconds of scene time at whatever index it is
            // on; setShowing after the slow loop still puts the effect on the hero.
            if (M3Table.sAutoPlay == true)
            {
                if (m_fTime > 3f)
                    break;
            }
            fTime += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(0.1f);

        float slowTime = 0.2f;
        int slowCount = 0;
        while (slowCount < ntype)
        {
            // The gap before each step grows by 0.2 s (0, 0.2, 0.4 and so on), so the roulette
            // slows down; fTime carries over, so the first step comes almost at once.
            if (fTime > slowTime * slowCount)
            {
                fTime = 0;
                oldIndex++;
                slowCount++;
                if (oldIndex > ntype)
                {
                    oldIndex = 0;
                }
                setShowing(oldIndex);
                SoundManage.PlaySoundByName("SOUND/RANDOM_DINO");
            }
            fTime += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
        setShowing(ScenePlayMatch3.m_nTypeHeroes);
        yield return new WaitForSeconds(0.15f);
        GameObject pChar = null;

        // m_nTypeHeroes must be 0..5 to index pChars.
        pChar = pChars[ScenePlayMatch3.m_nTypeHeroes];
        // Unparenting frees the character from the board's transform, so the board's out animation
        // no longer moves it.
        pChar.transform.parent = null;
        pChar.transform.position = new Vector3(0, -5.38f, 0);
        tDino_anim.Play("dinoboard_out");
        canvas_anim.Play("selectdinocanvas_out");
        speakBubble.SetActive(true);
        pShine.SetActive(true);
        yield return new WaitForSeconds(0.15f);

        pChar.AddComponent<M3Bounce>().adjustZ = -0.8f;
        SoundManage.PlaySoundByName("SOUND/RANDOM_FIN");

        yield return new WaitForSeconds(2.8f);
        pChar.GetComponent<M3Bounce>().bMove = true;

        yield return new WaitForSeconds(0.8f);
        // SceneManage must be on this same object.
        gameObject.GetComponent<SceneManage>().SetNextScene("ScenePlay");
    }

    void FixedUpdate()
    {
        m_fTime += Time.deltaTime;
    }

}
