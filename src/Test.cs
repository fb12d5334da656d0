using UnityEngine;

public class Test : MonoBehaviour {
    public Transform cube;
    public Transform sphere;
    public Vector3 offset;
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

        // Midpoint of this object and cube, lowered one unit below.
        Vector3 v1 = (transform.position + cube.position) * 0.5f;
        print(v1);
        v1 -= new Vector3(0, 1, 0);
        print(v1);
        var v2 = transform.position - v1;
        var v3 = cube.position - v1;
        print(v2);
        print(v3);
        transform.position = Vector3.Slerp(v2, v3, Time.deltaTime);
        // Slerp works on offsets from v1, so v1 is added back.
        transform.position += v1;
    }
}
