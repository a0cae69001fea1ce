/*
 * Animates a victory-point bubble on the UI. Init picks a sprite by nationality, a size and a
 * start delay. Update then waits out the delay, shows the bubble and moves it over two seconds
 * from its Start position to the target. On arrival it adds its points to the game UI, leaves the
 * world's bubble list, plays a sound and destroys itself, and OnDestroy resets the victory point
 * display. Init must run before the first Update, which reads the image and world that only Init
 * sets.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class VP_Bubble : MonoBehaviour
{
    Image Image;
    public TMP_Text TMPText_VPValue;

    public Sprite RussianSprite;
    public Sprite GermanSprite;
    public Sprite AmericaSprite;

    Types.Fraction m_fraction = Types.Fraction.Undefined;
    Types.Nationality m_nationality;
    int nCVPsInRwo;
    int m_nBubbleCVPs;

    bool bStartMoving;
    bool bFromVictoryLocation;

    World world;
    public AudioSource AudioSource;

    float lerpTime = 2f;
    float fStartDelay;
    float currentLerpTime;
    Vector3 startPos;
    Vector3 endPos;

    public void Init(World _world, Types.Fraction _fraction, Types.Nationality _nationality, int _nCVPsInRwo, Vector2 endPoint, bool bMoreThanTen, int _nBubbleCVPs, bool _bFromVictoryLocation)
    {
        world = _world;
        m_fraction = _fraction;
        m_nationality = _nationality;
        nCVPsInRwo = _nCVPsInRwo;
        m_nBubbleCVPs = _nBubbleCVPs;
        bFromVictoryLocation = _bFromVictoryLocation;

        Image = GetComponent<Image>();
        TMPText_VPValue = GetComponentInChildren<TMP_Text>();
        TMPText_VPValue.enabled = false;
        // Bubbles from a victory location are drawn twice as large, 50 by 50 instead of 25 by 25,
        // and their point value is written into the text.
        if (_bFromVictoryLocation)
        {
            Image.rectTransform.sizeDelta = new Vector2(50, 50);
            TMPText_VPValue.text = m_nBubbleCVPs.ToString();
        }
        else
            Image.rectTransform.sizeDelta = new Vector2(25, 25);

        // The image stays hidden until Update ends the start delay.
        Image.enabled = false;

        switch (m_nationality)
        {
            case (Types.Nationality.American):
                Image.sprite = AmericaSprite;
                break;
            case (Types.Nationality.Russian):
                Image.sprite = RussianSprite;
                break;
            case (Types.Nationality.German):
                Image.sprite = GermanSprite;
                break;
        }


        // The delay grows with the bubble's place in its row, which staggers the launches; place 5
        // waits 0.5 s when more than ten are sent and 1.05 s otherwise.
        if (bMoreThanTen)
            fStartDelay = nCVPsInRwo * 0.1f;
        else
            fStartDelay = nCVPsInRwo * 0.21f;

        // The Vector2 target becomes a Vector3 with z set to zero.
        endPos = endPoint;
    }

    // Start is called before the first frame update
    protected void Start()
    {
        startPos = this.transform.position;
    }

    // Update is called once per frame
    protected void Update()
    {
        if (fStartDelay < 0f && !bStartMoving)
        {
            bStartMoving = true;
            if (!Image.enabled)
                Image.enabled = true;
        }

        else
        {
            fStartDelay -= Time.deltaTime;
        }


        if (!bStartMoving) { return; }



        currentLerpTime += Time.deltaTime;
        // Clamping keeps perc at most 1, so the bubble comes to rest exactly on endPos.
        if (currentLerpTime > lerpTime) { currentLerpTime = lerpTime; }

        float perc = currentLerpTime / lerpTime;

        this.transform.position = Vector3.Lerp(startPos, endPos, perc);

        // Hiding the image here keeps this block from running again in later frames, since the
        // condition needs the image enabled; perc passes 0.98 after about 1.96 s of motion.
        if (perc > 0.98f && Image.enabled)
        {
            Image.enabled = false;
            world.GameUI.SetVictoryPoints(m_nBubbleCVPs);
            world.remove_aVP_Bubble(this);
            AudioSource.Play();

            // The delay keeps the object, and its AudioSource with it, alive for 0.3 s after the
            // sound starts.
            Destroy(this.gameObject, 0.3f);
        }
    }

    private void OnDestroy()
    {
        world.GameUI.SetVictoryPointsNormal();
    }
}
