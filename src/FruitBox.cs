/*
 * Maps fruit names to scene objects. OnEatFruit activates every entry whose name matches, so
 * duplicate entries all turn on.
 */
using UnityEngine;

public class FruitBox : MonoBehaviour
{
    [System.Serializable]
    public struct FruitItem
    {
        public FruitName name;
        public GameObject go;
    }

    public FruitItem[] items;

	void Start ()
	{
	}
	
	void OnDestroy ()
	{
	}

    void OnEatFruit(FruitName fname)
    {
        foreach (var item in items)
        {
            if (item.name == fname)
            {
                item.go.SetActive(true);
            }
        }
    }
}
