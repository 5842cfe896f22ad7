/*
 * Pins down the engine behaviour the game scripts depend on: the order of Awake, OnEnable, Start
 * and Update, Instantiate's remapping of references, WaitForSeconds in coroutines, and deferred
 * Destroy. Probe and Waiter write what happens into the shared static log, which each test clears
 * and reads. EngineLoop.Frame advances exactly one frame, so each test controls when Start,
 * Update, coroutine resumption and destruction can happen. The try/finally blocks reset the static
 * engine even when an assertion fails.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Games.Tests
{
    /// <summary>The engine stand-in's rules that the scripts rest on. The engine is static: each test resets it first and last.</summary>
    public class EngineTests
    {
        /// <summary>
        /// Static so that scripts created inside the engine can write to it without a reference
        /// back to the test. Each test clears it before the events it checks.
        /// </summary>
        static readonly List<string> log = new List<string>();

        class Probe : MonoBehaviour
        {
            public Probe other;
            public GameObject child;
            public Transform childTransform;
            public List<GameObject> items = new List<GameObject>();
            public GameObject outside;
            public int count;
            public GameObject seenInAwake;

            /// <summary>
            /// Records the child field as seen at Awake, so the Instantiate test can check
            /// references are remapped before Awake runs.
            /// </summary>
            void Awake()
            {
                seenInAwake = child;
                // Logs the other Probe's name, or "-" when none is set, to show which fields were
                // already assigned when Awake ran.
                log.Add(name + " Awake " + (other == null ? "-" : other.name));
            }

            void OnEnable()
            {
                log.Add(name + " OnEnable");
            }

            void Start()
            {
                log.Add(name + " Start");
            }

            void Update()
            {
                log.Add(name + " Update");
            }

            void OnDestroy()
            {
                log.Add(name + " OnDestroy");
            }
        }

        class Waiter : MonoBehaviour
        {
            public float resumedAt = -1f;

            /// <summary>
            /// Runs up to the first yield when the coroutine starts, logging "before" at once. It
            /// sets resumedAt only when the engine resumes it after the wait.
            /// </summary>
            public IEnumerator Wait(float seconds)
            {
                log.Add("before");
                yield return new WaitForSeconds(seconds);
                resumedAt = Time.time;
            }
        }

        /// <summary>
        /// Runs frames until the condition holds or the time runs out. The timeout ends the loop
        /// without failing, so the caller's own assertions decide.
        /// </summary>
        static void Frames(System.Func<bool> until, double seconds)
        {
            System.DateTime end = System.DateTime.Now.AddSeconds(seconds);
            while (!until() && System.DateTime.Now < end)
            {
                EngineLoop.Frame();
                // The 5 ms sleep lets real time pass between frames, so Time.time moves forward by
                // more than a tick.
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void AScenesScriptsAwakeAfterItsBuilderAndStartBeforeTheirFirstUpdate()
        {
            EngineLoop.Reset();
            log.Clear();
            try
            {
                GameObject off = null;
                // The builder creates objects while the scene loads. a.other is set after both
                // objects exist, and off is deactivated last.
                SceneManager.RegisterBuilder("engine-test", () =>
                {
                    Probe a = new GameObject("a").AddComponent<Probe>();
                    Probe b = new GameObject("b").AddComponent<Probe>();
                    a.other = b;
                    off = new GameObject("off");
                    off.AddComponent<Probe>();
                    off.SetActive(false);
                    log.Add("built");
                });
                SceneManager.LoadScene("engine-test");
                // Awake and OnEnable run only after the builder returns, so a's Awake already sees
                // b. The inactive off gets neither, and nothing has started yet.
                Assert.Equal(new[] { "built", "a Awake b", "a OnEnable", "b Awake -", "b OnEnable" }, log);
                log.Clear();
                EngineLoop.Frame();
                // The first frame runs every pending Start before any Update.
                Assert.Equal(new[] { "a Start", "b Start", "a Update", "b Update" }, log);

                // out of a scene load, Awake comes within AddComponent; an inactive object's script
                // wakes when it is activated
                log.Clear();
                // Outside a scene load, AddComponent runs Awake and OnEnable before returning.
                // Activating off wakes its script at that moment.
                new GameObject("c").AddComponent<Probe>();
                off.SetActive(true);
                Assert.Equal(new[] { "c Awake -", "c OnEnable", "off Awake -", "off OnEnable" }, log);
                log.Clear();
                EngineLoop.Frame();
                // The next frame starts c and off, in no fixed order, so the starts are sorted;
                // then all four objects update.
                Assert.Equal(new[] { "c Start", "off Start" }, log.Take(2).OrderBy(x => x));
                Assert.Equal(new[] { "a Update", "b Update", "c Update", "off Update" }, log.Skip(2).OrderBy(x => x));
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void InstantiateRemapsReferencesIntoTheCopy()
        {
            EngineLoop.Reset();
            log.Clear();
            try
            {
                GameObject outside = new GameObject("outside");
                GameObject prefab = new GameObject("prefab");
                GameObject child = new GameObject("child");
                child.transform.SetParent(prefab.transform);
                Probe p = prefab.AddComponent<Probe>();
                p.other = child.AddComponent<Probe>();
                p.child = child;
                p.childTransform = child.transform;
                p.items.Add(child);
                p.outside = outside;
                p.count = 3;

                // Instantiate copies the prefab and its child hierarchy. References that point
                // inside the prefab are redirected to the copies, while references to outside
                // objects are kept.
                Probe copy = Object.Instantiate(p);
                GameObject copyChild = copy.transform.Find("child").gameObject;
                Assert.Equal("prefab(Clone)", copy.name);
                Assert.NotSame(child, copyChild);
                Assert.Same(copyChild, copy.child);
                // seenInAwake holding the copy's child shows the fields were remapped before the
                // copy's Awake ran.
                Assert.Same(copyChild, copy.seenInAwake);
                Assert.Same(copyChild.transform, copy.childTransform);
                Assert.Same(copyChild.GetComponent<Probe>(), copy.other);
                Assert.Same(copyChild, Assert.Single(copy.items));
                // The list is a new list holding the copied child, not the prefab's list shared.
                Assert.NotSame(p.items, copy.items);
                Assert.Same(outside, copy.outside);
                Assert.Equal(3, copy.count);
                // Plain values such as count are copied, and the prefab's own references are left
                // pointing at its own child.
                Assert.Same(child, p.child);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void ACoroutineWaitingForSecondsResumesOnlyAfterThem()
        {
            EngineLoop.Reset();
            log.Clear();
            try
            {
                Waiter w = new GameObject("w").AddComponent<Waiter>();
                // A frame runs first so Waiter's Start is out of the way and Time.time has a value
                // to measure from.
                EngineLoop.Frame();
                float started = Time.time;
                w.StartCoroutine(w.Wait(0.3f));
                // Starting the coroutine runs its body up to the yield at once.
                Assert.Equal(new[] { "before" }, log);
                // At 0.2 seconds of the 0.3 waited, the coroutine must still be suspended.
                Frames(() => Time.time - started >= 0.2f, 5);
                Assert.Equal(-1f, w.resumedAt);
                Frames(() => w.resumedAt >= 0f, 5);
                // It resumes no sooner than 0.3 seconds, and within 1 second, after it started.
                Assert.InRange(w.resumedAt - started, 0.3f, 1f);
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void DestroyTakesEffectAtTheFramesEndAndThenEqualsNull()
        {
            EngineLoop.Reset();
            log.Clear();
            try
            {
                GameObject go = new GameObject("gone");
                Probe probe = go.AddComponent<Probe>();
                new GameObject("child").transform.SetParent(go.transform);
                log.Clear();
                // Destroy only marks the object: it still compares unequal to null, Find still
                // returns it, and OnDestroy has not run.
                Object.Destroy(go);
                Assert.True(go != null && probe != null);
                Assert.Same(go, GameObject.Find("gone"));
                Assert.Empty(log);

                // The frame's end carries out the destruction and calls OnDestroy.
                EngineLoop.Frame();
                Assert.Contains("gone OnDestroy", log);
                // After destruction the overloaded == and the bool conversion treat the object as
                // null. `is null` does not use the overload, so the reference itself is not null.
                Assert.True(go == null);
                Assert.True(probe == null);
                Assert.False(go);
                Assert.False(go is null);
                Assert.Null(GameObject.Find("gone"));
                // The child was destroyed along with its parent.
                Assert.Null(GameObject.Find("child"));
            }
            finally
            {
                EngineLoop.Reset();
            }
        }
    }
}
