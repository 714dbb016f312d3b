using UnityEngine;

public class RankRewardManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
	
	}
}
