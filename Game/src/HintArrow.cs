using UnityEngine;

public class HintArrow : MonoBehaviour {
    public bool scheduledDeath;
    //root is the root object of the hierarchy that contains the hint arrow; destroying it
    //makes sure everything is being cleaned recursively.
    private Transform root;
    public bool loopy;
    void Start()
    {
        // Walks up to the top of the hierarchy so that destroying it also removes all the objects
        // above the arrow.
        root = transform;
        while (root.parent)
            root = root.parent;
    }
    void Update()
    {

    }

    public void ArrowAnimEnd()
    {
        if (scheduledDeath)
            Destroy(root.gameObject);
    }
}
