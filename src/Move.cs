/*
 * Swipe steering. A swipe on the first touch turns the object to one of four headings and starts
 * it moving; two or more touches stop it. Update moves it along direction each frame while
 * translate is set, and a game pause also stops it.
 */
using UnityEngine;

public class Move : MonoBehaviour {

    protected Transform thisTrf;

    public Vector3 direction;
    protected bool       translate;
    public float        speed = 1f;


    #region Standard methods

    void OnEnable()
    {
        BehaviourMaze.OnPauseMainGame += StopTranslate;
    }
    
    void OnDisable()
    {
        BehaviourMaze.OnPauseMainGame -= StopTranslate;
    }

    private void Start()
    {
        thisTrf = transform;
    }
  

    protected virtual void Update()
    {
        // SwapTouch runs before the multi-touch check, so a two-finger swipe turns the object and
        // then stops it in the same frame.
        if (Input.touchCount > 0)
            SwapTouch();

        if (Input.touchCount > 1)
            StopTranslate();
        
        if(translate)
            thisTrf.Translate(direction*Time.deltaTime*speed);
    
    }

    protected virtual void SwapTouch()
    {
        // Only the first touch's movement since the last frame counts. For example, (20, -30)
        // falls inside the ±35 box and is ignored, while (50, 20) is a horizontal swipe with
        // positive x and turns the object to 90 degrees.
        Vector2 swap = Input.GetTouch(0).deltaPosition;
        if(swap.x < 35 && swap.y < 35 &&
           swap.x > -35 && swap.y > -35)
            return; // не хватает перемещения, имитация drag
        // свайп по горизонтали, маш драгиент 35
        if (Mathf.Abs(swap.x) > Mathf.Abs(swap.y))
        {
            if(swap.x < 0)
                transform.rotation = Quaternion.AngleAxis(-90,Vector3.up);
            else 
                transform.rotation = Quaternion.AngleAxis(90,Vector3.up);
        } // свайп по вертикали, маш драгиент 35
        else if (swap.y < 0)
                transform.rotation = Quaternion.AngleAxis(180,Vector3.up);
            else 
                transform.rotation = Quaternion.AngleAxis(0,Vector3.up);

        StartTranslate();
    }
    
    #endregion

    #region Part method

    // остановить перемещение
    protected virtual float StopTranslate()
    {
        translate        = false;
        return 0f;
    }

    // Начать перемещение
    protected virtual void StartTranslate()
    {
        translate        = true;
    }

    #endregion
}
