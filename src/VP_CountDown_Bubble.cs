/*
 * Plays a short visual for a victory-point bubble. After a 0.2 s delay it shows a nationality
 * sprite and moves it over two seconds from its Start position to 350 units above the given point.
 * It fades out along the way and destroys itself near the end. It awards nothing and changes no
 * state outside its own object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VP_CountDown_Bubble : MonoBehaviour
{
    Image Image;

    public Sprite RussianSprite;
    public Sprite GermanSprite;
    public Sprite AmericaSprite;

    Types.Fraction m_fraction = Types.Fraction.Undefined;
    Types.Nationality m_nationality;
    int nBubbleCVPs;

    bool bStartMoving;

    World world;

    float lerpTime = 2f;
    float fStartDelay;
    float currentLerpTime;
    Vector3 startPos;
    Vector3 endPos;

    public void Init(World _world, Types.Fraction _fraction, Types.Nationality _nationality, Vector2 _StartPoint, int _nBubbleCVPs)
    {
        world = _world;
        m_fraction = _fraction;
        m_nationality = _nationality;
        nBubbleCVPs = _nBubbleCVPs;

        Image = GetComponent<Image>();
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

        fStartDelay = 0.2f;
        // The target comes from _StartPoint, not from the object's position; a point of (400, 200)
        // gives a target of (400, 550, 0).
        endPos = _StartPoint;
        endPos.y += 350;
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
        if (currentLerpTime > lerpTime) { currentLerpTime = lerpTime; }

        float perc = currentLerpTime / lerpTime;

        this.transform.position = Vector3.Lerp(startPos, endPos, perc);
        // From halfway on, which is 1 s into the motion, the alpha fades to zero over one second.
        if (perc > 0.5f)
        {
            Image.CrossFadeAlpha(0f, 1.0f, false);
        }
        // Past 90 percent, at 1.8 s of motion, destruction is scheduled one second later, about
        // 2.8 s into the motion.
        if (perc > 0.9f)
        {
            Destroy(this.gameObject, 1f);
        }
    }
}
