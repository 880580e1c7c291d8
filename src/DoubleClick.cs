/*
 * Detects double clicks from click timestamps. A click within thresholdTime seconds of the
 * previous one counts as a double click and clears the history, so a third quick click starts a
 * new pair.
 */
using System;
using UnityEngine;

[Serializable]
public class DoubleClick {
    private const float NEVER_CLICKED_TIME = -1;
    private float previousClickTime = NEVER_CLICKED_TIME;

    public float thresholdTime = 0.4f;
    
    public bool Click(float now) {
        bool doubleClick;

        if (HasNeverBeenClicked()) {
            doubleClick = false;
        } else {
            // Example with threshold 0.4: clicks at 1.0 and 1.3 are 0.3 apart and return true.
            // With clicks at 1.0 and 1.5, the second click becomes the new first click.
            doubleClick = (now - previousClickTime) <= thresholdTime;
        }

        if(doubleClick) {
            Reset();
        } else {
            previousClickTime = now;
        }

        return doubleClick;
    }
    
    public bool ClickWithRealtimeSinceStartup() {
        return Click(Time.realtimeSinceStartup);
    }

    bool HasNeverBeenClicked() {
        // Any negative stored time counts as never clicked.
        return previousClickTime < 0; 
    }

    public void Reset() {
        previousClickTime = NEVER_CLICKED_TIME;
    }
}
