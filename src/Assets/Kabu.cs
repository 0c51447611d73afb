/*
 * Keeps one static running total that any caller can add to.
 */
using UnityEngine;

public class Kabu : MonoBehaviour
{
   
    public static int kabusiki;//株

    public static void GetKabu(int kabupower)
    {
        kabusiki += kabupower;
        Debug.Log("現在の株:" + kabusiki);

    }
}
