/*
 * Holds one animal card's type, color and level and converts it to and from an
 * underscore-separated text form; Card is an empty component.
 */
using System;
using UnityEngine;

public class AnimalCardData
{
    public AnimalCardData(EANIMAL_TYPE type, EANIMAL_COLOR color, int level)
    {
        AnimalType = type;
        AnimalColor = color;
        Level = level;
    }

    public AnimalCardData(string data)
    {
        // Expects the ToString format: type 2, color 1, level 3 is written "2_1_3" and parsed back
        // here.
        var parts = data.Split('_');
        AnimalType = (EANIMAL_TYPE)int.Parse(parts[0]);
        AnimalColor = (EANIMAL_COLOR)int.Parse(parts[1]);
        Level = int.Parse(parts[2]);
    }

    public EANIMAL_TYPE AnimalType { get; private set; }
    public EANIMAL_COLOR AnimalColor { get; private set; }
    public int Level { get; private set; }

    public override string ToString()
    {
        return (int)AnimalType + "_" + (int)AnimalColor + "_" + Level;
    }

    public bool Equals(AnimalCardData obj)
    {
        return AnimalType == obj.AnimalType && AnimalColor == obj.AnimalColor && Level == obj.Level;
    }
}

public class Card : MonoBehaviour 
{
}
