/*
 * Hands out increasing values from one shared static counter that starts at zero, as ints or
 * strings.
 */
using UnityEngine;

public class UniqueNumberCounter
{
    static int number = 0;

    public static int GetAnotherNumber()
    {
        return number++;
    }
    public static string GetAnotherString()
    {
        return (number++).ToString();
    }
}
