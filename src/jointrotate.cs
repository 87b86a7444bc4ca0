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
            gameObject.transform.rotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0,0,time));
        time += UnityEngine.Time.deltaTime;
        intime = (int)time + 1;
    }
}
