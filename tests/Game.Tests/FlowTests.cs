// The UI flow; the tests play the animator's state machine by calling the state behaviours.
using System;
using System.Reflection;
using DorreMex.Framework.GUITools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Builds the test hierarchies that every test class uses. Each node gets a RectTransform so UI
    /// components can be added to it.
    /// </summary>
    internal static class Scene
    {
        /// <summary>An object under parent with T; setup fills fields before Awake, then it is activated.</summary>
        internal static T Add<T>(string name, Transform parent = null, Action<T> setup = null) where T : Component
        {
            GameObject go = Node(name, parent);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            setup?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        internal static GameObject Node(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the node's local values; a null parent puts it at the scene
            // root.
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Sets a field by reflection, walking up the base types because GetField does not return
        /// private fields declared on a base class. If no type declares the field, t ends up null
        /// and the loop throws NullReferenceException.
        /// </summary>
        internal static void Set(object target, string field, object value)
        {
            const BindingFlags c_Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Type t = target.GetType();
            while (t.GetField(field, c_Any) == null)
            {
                t = t.BaseType;
            }
            t.GetField(field, c_Any).SetValue(target, value);
        }

        internal static void Click(IPointerClickHandler b)
        {
            // The event carries no position or button; it only triggers the handler's click path.
            b.OnPointerClick(new PointerEventData());
        }
    }

    [Collection("Engine")]
    public class FlowTests
    {
        /// <summary>
        /// Every screen built by Screen is a child of this controller's object.
        /// </summary>
        private readonly UIFlowController m_Flow;

        public FlowTests()
        {
            Player.Reset();
            m_Flow = Scene.Add<UIFlowController>("Canvas");
        }

        private UIFlowScreen Screen(string name, bool visible = false)
        {
            // Each screen gets an inactive child named "Root" before it wakes; navigation buttons
            // are placed under it.
            return Scene.Add<UIFlowScreen>(name, m_Flow.transform, s => { s.m_InitiallyVisible = visible; Scene.Node("Root", s.transform).SetActive(false); });
        }

        private UIFlowNavigationButton Nav(UIFlowScreen show, Transform parent = null)
        {
            // A null screen makes a back button.
            return Scene.Add<UIFlowNavigationButton>("Nav", parent ?? m_Flow.transform, b => { b.m_ScreenToShow = show; b.m_IsBackButton = show == null; });
        }

        /// <summary>
        /// No animator state machine runs in these tests, so the test creates the state behaviour
        /// itself and calls its enter or exit hook on the screen's Animator, with default state
        /// info and layer 0.
        /// </summary>
        private static void Enter<T>(UIFlowScreen screen, bool exit = false) where T : UIFlowStateBehaviour
        {
            T state = ScriptableObject.CreateInstance<T>();
            Animator animator = screen.GetComponent<Animator>();
            if (exit)
            {
                state.OnStateExit(animator, default(AnimatorStateInfo), 0);
            }
            else
            {
                state.OnStateEnter(animator, default(AnimatorStateInfo), 0);
            }
        }

        /// <summary>
        /// Opening the shop makes it current and moves it to sibling index 1, so it is drawn above
        /// home. Its animator gets "Show" and home's gets "Hide". With m_WaitOneFrame set, the back
        /// button only switches back to home after a frame has passed, and it clears the shop's
        /// "Show".
        /// </summary>
        [Fact]
        public void NavigationButtonShowsItsScreenOnTopAndTheBackButtonReturnsAtTheFrameEnd()
        {
            UIFlowScreen shop = Screen("Shop"), home = Screen("Home", true);
            UIFlowNavigationButton open = Nav(shop, home.transform.Find("Root"));
            UIFlowNavigationButton back = Nav(null, shop.transform.Find("Root"));
            back.m_WaitOneFrame = true;

            Scene.Click(open);
            Assert.Same(shop, m_Flow.GetCurrentScreen());
            Assert.Same(shop, m_Flow.GetScreen("Shop"));
            Assert.Same(shop.transform, m_Flow.transform.GetChild(1));
            Assert.True(shop.GetComponent<Animator>().GetBool("Show"));
            Assert.True(home.GetComponent<Animator>().GetBool("Hide"));

            Scene.Click(back);
            Assert.Same(shop, m_Flow.GetCurrentScreen());
            Player.Frame(0.1f);
            Assert.Same(home, m_Flow.GetCurrentScreen());
            Assert.False(shop.GetComponent<Animator>().GetBool("Show"));
        }

        /// <summary>
        /// With no current screen yet, ChangeScreen only has to show the new one.
        /// </summary>
        [Fact]
        public void TheFirstScreenChangeShowsTheScreenWithNoneToHide()
        {
            UIFlowScreen first = Screen("First");
            m_Flow.ChangeScreen(first, true);
            Assert.Same(first, m_Flow.GetCurrentScreen());
            Assert.True(first.GetComponent<Animator>().GetBool("Show"));
        }

        /// <summary>
        /// B and C go into the history because true is passed, so two backs lead from C to B and
        /// then to A. The popup is shown with false and is left out of the history, so back from it
        /// returns to A. The history is then empty and PopLastScreenInHistory throws
        /// InvalidOperationException.
        /// </summary>
        [Fact]
        public void BackWalksDownTheRecordedHistorySkippingUnrecordedScreensUntilItRunsOut()
        {
            UIFlowScreen a = Screen("A", true), b = Screen("B"), c = Screen("C"), popup = Screen("Popup");
            UIFlowNavigationButton back = Nav(null);
            m_Flow.ChangeScreen(b, true);
            m_Flow.ChangeScreen(c, true);

            Scene.Click(back);
            Assert.Same(b, m_Flow.GetCurrentScreen());
            Scene.Click(back);
            Assert.Same(a, m_Flow.GetCurrentScreen());

            m_Flow.ChangeScreen(popup, false);
            Scene.Click(back);
            Assert.Same(a, m_Flow.GetCurrentScreen());
            Assert.Throws<InvalidOperationException>(() => m_Flow.PopLastScreenInHistory());
        }

        /// <summary>
        /// While its screen is shown, the toggle is not interactable and takes m_TintOn; when the
        /// screen is hidden, the toggle is interactable again and white. Once both screens enter
        /// transition, neither the back click nor Escape acts. After home leaves transition the
        /// shop is still in transit, so Escape stays blocked. Only after the shop exits too does
        /// Escape go back to home.
        /// </summary>
        [Fact]
        public void TheToggleButtonFollowsItsScreenAndScreensInTransitBlockButtonsAndTheBackKeyUntilTheLastLeaves()
        {
            UIFlowScreen shop = Screen("Shop"), home = Screen("Home", true);
            UIFlowToggleNavigationButton tab = Scene.Add<UIFlowToggleNavigationButton>("Tab", m_Flow.transform, t =>
            {
                t.m_ScreenToShow = shop;
                t.m_ToggleType = UIFlowToggleNavigationButton.ToggleType.TintChange;
                t.m_TintOn = new Color(1, 0, 0, 1);
                t.targetGraphic = t.gameObject.AddComponent<Image>();
            });

            Enter<ShownStateBehaviour>(shop);
            Assert.False(tab.interactable);
            Assert.Equal(new Color(1, 0, 0, 1), tab.targetGraphic.color);
            Enter<HiddenStateBehaviour>(shop);
            Assert.True(tab.interactable);
            Assert.Equal(Color.white, tab.targetGraphic.color);

            UIFlowNavigationButton back = Nav(null);
            // AndroidBackButton clicks the back button when Escape is pressed.
            back.gameObject.AddComponent<AndroidBackButton>().m_ButtonToClick = back;
            m_Flow.ChangeScreen(shop, true);
            Enter<TransitionStateBehaviour>(home);
            Enter<TransitionStateBehaviour>(shop);

            Scene.Click(back);
            Player.PressKey(KeyCode.Escape);
            Player.Frame(0.1f);
            Enter<TransitionStateBehaviour>(home, true);
            Player.PressKey(KeyCode.Escape);
            Player.Frame(0.1f);
            Assert.Same(shop, m_Flow.GetCurrentScreen());

            Enter<TransitionStateBehaviour>(shop, true);
            Player.PressKey(KeyCode.Escape);
            Player.Frame(0.1f);
            Assert.Same(home, m_Flow.GetCurrentScreen());
        }
    }
}
