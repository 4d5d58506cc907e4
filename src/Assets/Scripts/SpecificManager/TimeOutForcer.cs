using UnityEngine;

public class TimeOutForcer : SceneInstance<TimeOutForcer>
{
    public float counter;
}
