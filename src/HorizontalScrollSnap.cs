/*
 * Swipeable horizontal page selector. The panel follows the pointer while it is held, and on
 * release a swipe longer than fingerDistance moves current by one page and saves it under
 * MapImgButton. While not dragging, the panel eases toward page current. Page spacing is measured
 * from the first two buttons, and imgCurrent marks the selected page.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizontalScrollSnap : MonoBehaviour
{
    public RectTransform scrollPanel;
    public RectTransform center;

    public GameObject[] bttn;
    private float[] distance;

    private bool dragging = false;

    private int bttnDistance;
    public int minButtonNum;

    public GameObject[] imgCurrent;

    public float speed = 10;

    public float fingerDistance = 25;

    public float speedFinger = 1;

    void Start()
    {
        int bttnLength = bttn.Length;
        distance = new float[bttnLength];

        // Page spacing is the horizontal gap between the first two buttons, so bttn needs at least
        // two evenly spaced entries; page n sits at x = -n * spacing.
        bttnDistance = (int) Mathf.Abs(
            bttn[1].GetComponent<RectTransform>().anchoredPosition.x - bttn[0].GetComponent<RectTransform>().anchoredPosition.x);
        PanelPos();

    }

    public void PanelPos()
    {
        current = PlayerSave.GetInt("MapImgButton");
        // Jumps straight to the saved page, e.g. page 2 with a spacing of 300 puts the panel at x
        // = -600.
        scrollPanel.anchoredPosition = new Vector2(current * -bttnDistance, scrollPanel.anchoredPosition.y);
        for (int i = 0; i < imgCurrent.Length; i++)
        {
            imgCurrent[i].SetActive(false);
        }
        imgCurrent[current].SetActive(true);
    }
    
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            StartPos(Input.mousePosition);
        }
        if (Input.GetMouseButton(0))
        {
            // delta is the movement since the last frame and moves the panel; deltaPos is the
            // total movement since the press and decides the swipe on release.
            delta = Input.mousePosition - lastPos;
            
            deltaPos = (Input.mousePosition - startPos).x;
            scrollPanel.anchoredPosition = new Vector2(scrollPanel.anchoredPosition.x + speedFinger * delta.x, scrollPanel.anchoredPosition.y);
            lastPos = Input.mousePosition;
            dragging = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            lastPos = Vector2.zero;
            dragging = false;

            if (deltaPos > fingerDistance || deltaPos < -fingerDistance)
            {
                // A leftward swipe (negative) goes to the next page and a rightward one to the
                // previous, kept within the button range.
                if (deltaPos < 0 && current + 1 <= bttn.Length-1)
                {
                    current += 1 ;
                    offset = 0;
                }
                
                if (deltaPos > 0 && current - 1 >= 0)
                {
                    current -= 1;
                    offset = 0;
                }
            }
            
            for (int i = 0; i < imgCurrent.Length; i++)
            {
                imgCurrent[i].SetActive(false);
            }

            if(imgCurrent.Length != 0)
                imgCurrent[current].SetActive(true);

            // Saved on every release, even when the page did not change.
            PlayerSave.SetInt("MapImgButton", current);
        }
        if (!dragging)
        {
            LerpToBttn(current * -bttnDistance );
        }
    }

    void LerpToBttn(int dis)
    {
        // Closes the fraction Time.deltaTime * speed of the remaining gap each frame, e.g. a speed
        // of 10 at 60 fps closes about a sixth per frame.
        float newX = Mathf.Lerp(scrollPanel.anchoredPosition.x, dis, Time.deltaTime * speed);
        Vector2 newPosition = new Vector2(newX, scrollPanel.anchoredPosition.y);
        scrollPanel.anchoredPosition = newPosition;
    }
    
    public void StartPos(Vector2 pos)
    {
        lastPos = pos;
        startPos = pos;
    }

    /// <summary>
    /// The flag set here is cleared again by Update on the next release.
    /// </summary>
    public void StartDrag()
    {
        dragging = true;
    }

    public void EndDrag()
    {
    }

    private Vector3 delta;
    private Vector3 lastPos;
    
    private Vector3 sizePanel;

    private Vector3 startPos;
    private float deltaPos;

    private float offset;
    public int current;
}
