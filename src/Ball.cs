/*
 * Controls one egg in the merge game's physics scene. The egg starts kinematic with rotation
 * frozen. PushEgg, StartFall or SetDynamic hand it to the physics engine. When it touches another
 * egg with the same orderIndex, and neither egg is flagged as handled, it passes both objects to
 * GameScene.CheckMatch. Every other contact plays a single collide sound. handleDisable only
 * raises a flag, and the next FixedUpdate acts on it by parking the egg off-screen. resetInfo
 * clears all per-use flags so the egg can be reused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Ball : MonoBehaviour
{

    public GameObject orderText;
    public GameObject effect;

    /// <summary>
    /// Two eggs count as a match only when this value is equal on both. Claw also uses it to pick
    /// the prefab.
    /// </summary>
    public int orderIndex = 0;
    /// <summary>
    /// Read on both eggs in a contact; if either is true, a same-index contact only plays the hit
    /// sound.
    /// </summary>
    public bool handleFlag = false;
    bool hideFlag = false;
    /// <summary>
    /// Set by handleCollision; once true, contacts with other eggs skip the match check and only
    /// play the sound.
    /// </summary>
    bool collisionFlags = false;
    /// <summary>
    /// Limits the collide sound to one play until resetInfo clears it.
    /// </summary>
    bool hitFlag = false;
    /// <summary>
    /// Becomes true after touching an egg or a LevelCollider and is reported by GetCollisionState.
    /// </summary>
    bool hasCollision = false;
    /// <summary>
    /// One-shot flag set by SetAd and used up by the first matching contact.
    /// </summary>
    bool showAd = false;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Keeps the egg fixed where it is placed until one of the methods that switch the body to
    /// dynamic is called.
    /// </summary>
    private void OnEnable()
    {
        transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        transform.GetComponent<Rigidbody2D>().freezeRotation = true;
    }

    void Awake()
    {
        if (GetComponent<Animation>() != null)
            GetComponent<Animation>().Stop();
        showOrderNumber(GameScene.mIntances.getShowBallNumberFlag());
    }
    public void showOrderNumber(bool show)
    {
        orderText.SetActive(show);
    }
    /// <summary>
    /// Making the body kinematic holds the egg still while it animates. Animation.Play returns
    /// false when no clip has that name, so the second clip name is the fallback.
    /// </summary>
    public void showEffect(bool show)
    {
        transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        if (GetComponent<Animation>() != null)
        {
            AnimationClip clip = GetComponent<Animation>().clip;
            if (!GetComponent<Animation>().Play("eggCompose"))
            {
                GetComponent<Animation>().Play("eggCompose2");
            }
        }

    }

    /// <summary>
    /// Stops further matching from this egg and puts its body to sleep.
    /// </summary>
    public void handleCollision()
    {
        collisionFlags = true;
        if (GetComponent<Rigidbody2D>() != null)
        {
            GetComponent<Rigidbody2D>().Sleep();
        }
    }

    public void handleDisable()
    {
        hideFlag = true;

    }

    /// <summary>
    /// NeverSleep keeps the body simulated after the upward impulse of 200 along y.
    /// </summary>
    public void PushEgg()
    {
        transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        GetComponent<PolygonCollider2D>().enabled = true;
        GetComponent<Rigidbody2D>().sleepMode = RigidbodySleepMode2D.NeverSleep;
        GetComponent<Rigidbody2D>().AddForce(new Vector2(0f,200f),ForceMode2D.Impulse);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<Ball>() != null || collision.gameObject.GetComponent<LevelCollider>() != null)
            hasCollision = true;
        // Both eggs get this callback for the same contact, each with the other as the collision
        // object.
        if (collision.gameObject.GetComponent<Ball>() != null && collisionFlags == false)
        {

            int curOrderIndex = orderIndex;
            int otherOrderIndex = collision.gameObject.GetComponent<Ball>().orderIndex;

            if (curOrderIndex == otherOrderIndex)
            {
                if (handleFlag == false && collision.gameObject.GetComponent<Ball>().handleFlag == false)
                {
                    // When the flag is set, a platform-specific popup is opened and the flag is
                    // cleared, so it happens at most once.
                    if(showAd == true)
                    {
                        if(Application.platform == RuntimePlatform.Android)
                        {
                            AndroidManager.mInstance.RequestOpenRed();
                        }
                        else
                        {
                            RedEnvelopeManager.mInstance.ShowOpenPopup();
                        }
                        showAd = false;
                    }
                    GameScene.mIntances.CheckMatch(gameObject, collision.gameObject);
                }
                else
                {
                    if (hitFlag == false)
                    {
                        hitFlag = true;
                        SoundManager.mInstance.Play("Collide",null);
                    }
                }
            }
            else
            {
                if (hitFlag == false)
                {
                    hitFlag = true;
                    SoundManager.mInstance.Play("Collide",null);
                }
            }
        }
        else
        {
            if (hitFlag == false)
            {
                hitFlag = true;
                SoundManager.mInstance.Play("Collide",null);
            }
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
    }

    void OnCollisionStay2D(Collision2D collision)
    {

    }

    public bool GetCollisionState()
    {
        return hasCollision;
    }

    /// <summary>
    /// The hide is carried out in the physics step: the body becomes kinematic, sleeps, and moves
    /// to -10000, -10000, keeping its z.
    /// </summary>
    void FixedUpdate()
    {
        if (hideFlag)
        {
            hideFlag = false;
            transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            transform.GetComponent<Rigidbody2D>().Sleep();
            this.transform.localPosition = new Vector3(-10000f, -10000f, transform.localPosition.z);
        }
    }

    public void SetDynamic()
    {
        transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
    }

    /// <summary>
    /// Unlike PushEgg, this sets a downward velocity of 30 directly instead of applying an impulse.
    /// </summary>
    public void StartFall()
    {
        transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        GetComponent<PolygonCollider2D>().enabled = true;
        GetComponent<Rigidbody2D>().sleepMode = RigidbodySleepMode2D.NeverSleep;
        transform.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -30f);
    }

    /// <summary>
    /// Clears only flags and the body type; the collider state and position stay as they are.
    /// </summary>
    public void resetInfo()
    {
        transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        handleFlag = false;
        collisionFlags = false;
        hitFlag = false;
        hasCollision = false;
        showAd = false;
    }

    public void SetAd()
    {
        showAd = true;
    }
}
