/*
 * Resets the static player loop before and after every test; parallel runs are turned off because
 * all tests share that loop.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TellaDor.Tests
{
    public abstract class SceneTest : IDisposable
    {
        protected SceneTest()
        {
            PlayerLoop.Reset();
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
        }
    }
}
