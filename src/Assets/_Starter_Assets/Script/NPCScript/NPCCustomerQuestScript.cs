/*
 * Sends a customer NPC whose quest is finished walking to finishedPos and hides it on arrival.
 * SetFinishedQuest enables the agent, starts the walk animation and sets the flag that Update
 * polls. Update then re-sets the destination every frame and deactivates the object once it is
 * within 1.5 units on the horizontal plane. SetFinishedAtStart hides the object at once.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPCCustomerQuestScript : MonoBehaviour
{
    private NavMeshAgent nmAgent;
    private Animator anim;
    private bool isQuestFinished;
    public Transform finishedPos;

    void Awake()
    {
        nmAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isQuestFinished)
        {
            nmAgent.SetDestination(finishedPos.position);
            if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(finishedPos.position.x, 0, finishedPos.position.z)) < 1.5f)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void SetFinishedAtStart()
    {
        gameObject.SetActive(false);
    }

    public void SetFinishedQuest()
    {
        nmAgent.enabled = true;
        anim.SetFloat("speed", .5f);
        isQuestFinished = true;
    }
}
