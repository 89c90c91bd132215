/*
 * Learning-mode data that adds nothing to ModeData and only forwards level, unit and map mode.
 */
#pragma warning disable
using UnityEngine;

public class LearnData : ModeData
{
    public LearnData(int level, int unit, MapMode mapMode) : base(level, unit, mapMode) {
        
    }

    public LearnData() {

    }
}
#pragma warning restore
