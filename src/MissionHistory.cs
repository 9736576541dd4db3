/*
 * Records the fruits eaten as a FruitName list that starts out empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionHistory
{
    public List<FruitName> FruitEated;

    public MissionHistory()
    {
        FruitEated = new List<FruitName>();
    }
}
