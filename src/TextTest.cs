/*
 * Component that holds a single public flag, isStriked, and nothing else.
 */
using UnityEngine;

public class TextTest : MonoBehaviour
{
    public bool isStriked;
    
}
