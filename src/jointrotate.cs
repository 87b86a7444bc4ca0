/*
 * Sets the Z rotation to the elapsed seconds read as degrees, so 2.5 seconds gives 2.5 degrees.
 */
using UnityEngine;

public class jointrotate : MonoBehaviour
{
    float time;
    int intime = 1;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (intime > time)
            gameObject.transform.rotation = Quaternion.Euler(new Vector3(0,0,time));
        time += Time.deltaTime;
        intime = (int)time + 1;
    }
}
