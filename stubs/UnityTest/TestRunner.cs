// Stand-in for Unity Test Tools' integration test runner in a test scene: the tests are its child
// objects, kept inactive; Run(name) runs one, as the runner window's "run selected" does
// (`send TestRunner Run OpenItem`): the test run before is switched off, the named one on, so its
// scripts' OnEnable and Start run, and it reports through IntegrationTest.
using System;
using UnityEngine;

public class TestRunner : MonoBehaviour
{
    GameObject current;

    public void Run(string name)
    {
        if (current != null) current.SetActive(false);
        Transform test = transform.Find(name);
        current = test != null ? test.gameObject : null;
        Console.WriteLine(current != null ? "IntegrationTest: run " + name : "IntegrationTest: no test " + name);
        if (current != null) current.SetActive(true);
    }
}
