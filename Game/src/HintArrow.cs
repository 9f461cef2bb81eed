using UnityEngine;

public class HintArrow : MonoBehaviour {
    public bool scheduledDeath;
    //parent is the root object of the hierarchy that contains the hint arrow; destroying it
    //makes sure everything is being cleaned recursively.
    private Transform parent;
    public bool loopy;
    void Start()
    {
        // Walks up to the top of the hierarchy so that destroying it also removes all the objects
        // above the arrow.
        parent = transform;
        while (parent.parent)
            parent = parent.parent;
    }
    void Update()
    {

    }

    public void ArrowAnimEnd()
    {
        if (scheduledDeath)
            Destroy(parent.gameObject);
    }
}
