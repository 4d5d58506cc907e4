/*
 * Trigger event that only writes a log line when executed, with empty Start and Update.
 */
using UnityEngine;

public class OnTriggerTesting : TriggerEventBaseClass
{
    private void Start()
    {
        
    }

    void Update()
    {
        }

    public override void Execute()
    {
        // The base call runs the parent's Execute before the log line.
        base.Execute();
        Debug.Log("TESTING ON TRIGGER INTERACTION");
    }

}
