// Stand-in for Unity Test Tools' IntegrationTest: the BattleTest* scripts report their
// outcome here. Each pass or fail prints one line ("IntegrationTest: pass",
// "IntegrationTest: fail <reason>") and is kept in Results ("pass", "fail: <reason>") in order.
using System;
using System.Collections.Generic;

public static class IntegrationTest
{
    public static readonly List<string> Results = new List<string>();

    public static void Pass()
    {
        Results.Add("pass");
        Console.WriteLine("IntegrationTest: pass");
    }

    public static void Fail(string reason)
    {
        Results.Add("fail: " + reason);
        Console.WriteLine("IntegrationTest: fail " + reason);
    }
}
