/*
 * Holds a list of State objects; Start and Update have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineMeshSpawner : MonoBehaviour
{
    List<State> states = new List<State>();

    void Start()
    {
    }

    void Update()
    {
    }
}
