/*
 * Base type that Main collects and looks up by exact type.
 */
using UnityEngine;

public class Manager : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
