/*
 * Turns a left-mouse press and release into a gesture that lasts one frame. Update must run once
 * per frame: it resets the gesture, reports SWIPE_DN on press, and on release reports SWIPE_UP
 * unless the drag reached breakwidth and was mainly horizontal, giving SWIPE_LEFT or SWIPE_RIGHT.
 */
using UnityEngine;

public class SwipeDetector
{
    public enum SwipeGesture
    {
        SWIPE_NONE,
        SWIPE_UP,
        SWIPE_DN,
        SWIPE_LEFT,
        SWIPE_RIGHT
    }

    private SwipeGesture m_gesture;
    private Vector2 m_start;
    private Vector3 m_swipedPos;
    private bool m_hasDown = false;
    private float m_minSqrDist;

    public SwipeDetector( float breakwidth )
    {
        // Kept squared so the release check compares against sqrMagnitude without a square root;
        // breakwidth 20 gives 400.
        m_minSqrDist = breakwidth * breakwidth;   
    }

    public SwipeGesture GetGesture()
    {
        // Reading clears the gesture, so a second call in the same frame gets SWIPE_NONE.
        SwipeGesture r = m_gesture;
        m_gesture = SwipeGesture.SWIPE_NONE;
        return r;
    }

    public Vector3 GetPos()
    {
        return m_swipedPos;
    }

    public void Update()
    {
       m_gesture = SwipeGesture.SWIPE_NONE;

        if( Input.GetMouseButtonDown( 0 ) )
        {
            m_hasDown = true;
            m_gesture = SwipeGesture.SWIPE_DN;
            m_start = Input.mousePosition;
            m_swipedPos = Input.mousePosition;
         Logger.Log( "DOWN");
        }
        else if( Input.GetMouseButtonUp(0) )
        {
            // A release with no recorded press leaves the gesture at SWIPE_NONE.
            if( !m_hasDown )
            {
                return;
            }

          Logger.Log( "UP");

            m_hasDown = false;
            m_gesture = SwipeGesture.SWIPE_UP;
            Vector2 end = Input.mousePosition;
            Vector2 d = end - m_start;

            if( d.sqrMagnitude >= m_minSqrDist )
            {
                float x = Mathf.Abs( d.x );
                float y = Mathf.Abs( d.y );

                // Equal x and y, such as a drag of (30, 30), is not horizontal and stays SWIPE_UP.
                if( x > y )
                {
                    if( d.x >= 0.0f )
                    {
                        m_gesture =  SwipeGesture.SWIPE_RIGHT;
                    }
                    else
                    {
                        m_gesture =  SwipeGesture.SWIPE_LEFT;
                    }
                }
            }
        }
    }
}
