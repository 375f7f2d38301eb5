// Stand-in for the app store's in-app billing: nothing is paid here. A purchase fails unless the
// product is already owned (then it says so), and a restore finds what is owned: nothing, unless a
// test itself marks products owned or lets purchases go through.
using System.Collections.Generic;
using UnityEngine;

public static class AppStore
{
    public enum Result
    {
        Purchased,
        AlreadyOwned,
        Failed,
    }

    private static readonly HashSet<string> owned = new HashSet<string>();

    /// <summary>For a test's own use only: purchases go through.</summary>
    public static bool Paying;

    /// <summary>For a test's own use only: the product counts as bought on this account.</summary>
    public static void SetOwned(string productId)
    {
        owned.Add(productId);
    }

    public static void Reset()
    {
        owned.Clear();
        Paying = false;
    }

    public static Result Purchase(string productId)
    {
        Result r = owned.Contains(productId) ? Result.AlreadyOwned : (Paying ? Result.Purchased : Result.Failed);
        if (r == Result.Purchased)
            owned.Add(productId);
        Host.Print("[store] purchase " + productId + ": " + r);
        return r;
    }

    public static List<string> Restore()
    {
        Host.Print("[store] restore: " + owned.Count + " owned");
        return new List<string>(owned);
    }
}
