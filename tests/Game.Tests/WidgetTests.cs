// Widgets; AndroidBackButton is in FlowTests, CustomToggle in UITests.
using System.Collections.Generic;
using DorreMex.Framework.Extensions;
using DorreMex.Framework.GUITools;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.HappySliders;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Shares the Engine collection with the other test classes, so none of them run alongside it.
    /// </summary>
    [Collection("Engine")]
    public class WidgetTests
    {
        private static readonly Color s_Black = new Color(0, 0, 0, 1);

        public WidgetTests()
        {
            Player.Reset();
        }

        private static void Frames(int count, float dt = 0.25f)
        {
            for (int i = 0; i < count; i++)
            {
                Player.Frame(dt);
            }
        }

        [Fact]
        public void CountingTextCountsUpThroughItsModifierThenStopsAndCountsDownOnAPlainText()
        {
            CountingText score = Scene.Add<TextMeshProUGUI>("Score").gameObject.AddComponent<CountingText>();
            score.SetStringModifier(v => v + " pts");
            // The count to 100 over 2 s is linear: after 0.5 s the value is 0.5/2*100 = 25, shown
            // through the modifier.
            score.CountUp(100, 2);
            Player.Frame(0.5f);
            Assert.Equal("25 pts", score.GetComponent<TMP_Text>().text);
            // Two more 1 s frames overrun the 2 s, so the count clamps at 100 and the component
            // switches itself off.
            Frames(2, 1);
            Assert.Equal("100 pts", score.GetComponent<TMP_Text>().text);
            Assert.False(score.enabled);

            // The same component drives a legacy Text as well as TMP; counting down from 40 over 1
            // s reads 20 halfway through.
            CountingText timer = Scene.Add<Text>("Timer").gameObject.AddComponent<CountingText>();
            timer.CountDown(40, 1);
            Player.Frame(0.5f);
            Assert.Equal("20", timer.GetComponent<Text>().text);
        }

        /// <summary>
        /// Each tab fades its Image over 1 s along a linear curve, from black when off to white
        /// when on.
        /// </summary>
        private static ExtendedToggle Tab(ToggleGroup group, bool on)
        {
            return Scene.Add<ExtendedToggle>("Tab", group.transform, t =>
            {
                t.isOn = on;
                t.m_TargetGraphics.Add(t.gameObject.AddComponent<Image>());
                t.m_FadeDuration = 1;
                t.m_ColorTransition = true;
                t.m_ColorTransitionCurve = AnimationCurve.Linear(0, 0, 1, 1);
                t.m_OffColor = s_Black;
                t.m_OnColor = Color.white;
            });
        }

        [Fact]
        public void ExtendedToggleSwallowsClicksWhileOnAndItsFadeEndsOnTheLatestState()
        {
            ToggleGroup group = Scene.Add<ToggleGroup>("Tabs");
            ExtendedToggle a = Tab(group, true), b = Tab(group, false);
            int clicks = 0;
            b.onClickEvent.AddListener(() => clicks++);
            Assert.Equal(s_Black, b.m_TargetGraphics[0].color);

            // a is already on, so clicking it is swallowed. The first click on b turns it on and
            // raises onClickEvent; the second, with b already on, is swallowed, which leaves one
            // click.
            Scene.Click(a);
            Scene.Click(b);
            Scene.Click(b);
            Assert.Equal(1, clicks);
            Player.Frame(0.25f);
            Player.Frame(0.25f);
            Assert.Equal(new Color(0.25f, 0.25f, 0.25f, 1), b.m_TargetGraphics[0].color);
            Frames(4);
            // Switching to a and straight back to b mid-fade must still settle on white, the
            // colour of b's latest state.
            Scene.Click(a);
            Player.Frame(0.25f);
            Scene.Click(b);
            Frames(16);
            Assert.Equal(Color.white, b.m_TargetGraphics[0].color);

            // With zero fade duration the colours change at once, without a frame passing: a
            // becomes white and b black.
            a.m_FadeDuration = b.m_FadeDuration = 0;
            Scene.Click(a);
            Assert.Equal(Color.white, a.m_TargetGraphics[0].color);
            Assert.Equal(s_Black, b.m_TargetGraphics[0].color);
        }

        [Fact]
        public void MultiStateButtonCyclesThroughItsStates()
        {
            Sprite on = new Sprite(), off = new Sprite();
            int fired = 0;
            MultiStateButton button = Scene.Add<MultiStateButton>("Sound", null, b =>
            {
                b.m_AffectedImage = b.gameObject.AddComponent<Image>();
                b.m_ButtonTextures = new List<Sprite> { on, off };
                b.m_ButtonColors = new List<Color> { Color.white, s_Black, new Color(1, 0, 0, 1) };
                b.m_ButtonEvents = new List<UnityEvent> { null, null, new UnityEvent() };
                b.m_ButtonEvents[2].AddListener(() => fired++);
            });
            Image image = button.GetComponent<Image>();

            // The first click shows the second colour, black. The second click raises the third
            // state's event and shows the second sprite, and the third click wraps back to the
            // first sprite.
            Scene.Click(button);
            Assert.Equal(s_Black, image.color);
            Scene.Click(button);
            Assert.Same(off, image.sprite);
            Assert.Equal(1, fired);
            Scene.Click(button);
            Assert.Same(on, image.sprite);

            button.m_ButtonState = 2;
            // Called with false after the state is set directly, it applies that state's red
            // colour but does not raise its event, so fired stays at 1.
            button.OnButtonStateChange(false);
            Assert.Equal(new Color(1, 0, 0, 1), image.color);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void EffectsDriveTheirAnimatorGraphicsAndSiblingOrder()
        {
            Transform panel = Scene.Node("Panel").transform;
            FlashEffect flash = Scene.Add<FlashEffect>("Flash", panel, f => f.gameObject.AddComponent<Animator>());
            Scene.Node("Content", panel);
            // WaitMirrorFlash moves the flash after Content to sibling index 1. The animator's
            // Reset bool stays unset until ResetFlash sets it.
            flash.WaitMirrorFlash(2);
            Assert.Same(flash.transform, panel.GetChild(1));
            Assert.False(flash.GetComponent<Animator>().GetBool("Reset"));
            flash.ResetFlash();
            Assert.True(flash.GetComponent<Animator>().GetBool("Reset"));

            Image a = Scene.Add<Image>("A", panel), b = Scene.Add<Image>("B", panel);
            ColorGroup group = panel.gameObject.AddComponent<ColorGroup>();
            // The null entry in the graphics list does not stop the update, so setting Color still
            // reaches b.
            Scene.Set(group, "m_Graphics", new List<Graphic> { a, null, b });
            group.Color = s_Black;
            Assert.Equal(s_Black, b.color);

            // The hex is read as RRGGBBAA: FF0000 is red and 80 is 128, which gives an alpha of
            // 128/255. A four-character string is too short and throws
            // ArgumentOutOfRangeException.
            a.gameObject.AddComponent<SpriteColorChanger>().ChangeColor("FF000080");
            Assert.Equal(new Color(1, 0, 0, 128 / 255f), a.color);
            Assert.Throws<System.ArgumentOutOfRangeException>(() => a.GetComponent<SpriteColorChanger>().ChangeColor("FF00"));

            Transform deep = Scene.Node("Deep", Scene.Node("Group", flash.transform).transform).transform;
            Scene.Node("Other", deep.parent).transform.SetAsFirstSibling();
            // The setter finds Deep by name two levels below the panel, under the flash, and moves
            // it to sibling index 0, ahead of Other, which had just been put first.
            panel.gameObject.AddComponent<AnimatorSiblingIndexSetter>().SetSiblingIndex(new AnimationEvent { stringParameter = "Deep", intParameter = 0 });
            Assert.Same(deep, deep.parent.GetChild(0));
        }

        /// <summary>
        /// Page records the last active state the snapping scroll reports to it.
        /// </summary>
        private sealed class Page : ScrollRectSnappingElement
        {
            public bool m_Active;
            public override void OnActiveChange(bool active)
            {
                m_Active = active;
            }
        }

        /// <summary>
        /// The same offset ended after one 0.1 s frame instead of two gives twice the drag speed,
        /// so a fling moves faster than a slow drag.
        /// </summary>
        private static void Drag(ScrollRectSnapping scroll, float dx, bool fling)
        {
            scroll.OnInitializePotentialDrag(new PointerEventData());
            scroll.OnBeginDrag(new PointerEventData());
            scroll.OnDrag(new PointerEventData { position = new Vector2(dx, 0) });
            Frames(fling ? 1 : 2, 0.1f);
            scroll.OnEndDrag(new PointerEventData { position = new Vector2(dx, 0) });
        }

        [Fact]
        public void SnappingScrollSettlesOnTheNearestPageOrFurtherAlongAFlingAndScrollHelpersHoldTheirPlace()
        {
            Page[] pages = new Page[5];
            ScrollRectSnapping scroll = Scene.Add<ScrollRectSnapping>("Pages", null, s =>
            {
                s.content = (RectTransform)Scene.Node("Content", s.transform).transform;
                s.content.sizeDelta = new Vector2(500, 100);
                for (int i = 0; i < 5; i++)
                {
                    pages[i] = Scene.Add<Page>("Page", s.content);
                }
            });
            // Five pages in 500-wide content put page i at normalized position i/4; the scroll
            // starts on page 2.
            scroll.GoToPosition(2, true);
            Player.Frame(0.1f);

            // A slow 80 px drag left settles on the next page, 3, and page 2 is told it is no
            // longer active. After 4 s the position rests at 3/4 = 0.75.
            Drag(scroll, -80, false);
            Assert.Equal(3, scroll.ActiveElementIndex);
            Assert.False(pages[2].m_Active);
            Frames(40, 0.1f);
            Assert.Equal(0.75f, scroll.horizontalNormalizedPosition, 2);

            // The fling to the right travels more than one page and ends on page 0.
            Drag(scroll, 80, true);
            Assert.True(pages[0].m_Active);

            // ScrollbarHandleSizeHack holds the handle at m_ForcedSize: a size set directly goes
            // back to 0.1 on the next value change, and again when the bar is re-enabled.
            Scrollbar bar = Scene.Add<ScrollbarHandleSizeHack>("Bar", null, h => { h.gameObject.AddComponent<Scrollbar>(); h.m_ForcedSize = 0.1f; }).GetComponent<Scrollbar>();
            bar.size = 0.5f;
            bar.value = 0.3f;
            Assert.Equal(0.1f, bar.size);
            bar.size = 0.5f;
            bar.gameObject.SetActive(false);
            bar.gameObject.SetActive(true);
            Assert.Equal(0.1f, bar.size);

            ScrollRect shop = Scene.Add<ScrollRect>("Shop", null, s =>
            {
                s.content = (RectTransform)Scene.Node("Content", s.transform).transform;
                s.content.sizeDelta = new Vector2(100, 400);
                s.content.gameObject.AddComponent<ShopScrollBehaviour>();
            });
            // With ShopScrollBehaviour on its content, the shop opens at vertical position 1, the
            // top of its 400-high list.
            Assert.Equal(1, shop.verticalNormalizedPosition, 3);
        }

        [Fact]
        public void FloatingTextsShowOneAtATimeInArrivalOrder()
        {
            ScreenSpaceFloatingTextSpawner spawner = Scene.Add<ScreenSpaceFloatingTextSpawner>("Texts", null, s =>
            {
                ScreenSpaceFloatingText template = Scene.Add<ScreenSpaceFloatingText>("Text", s.transform, t => { t.gameObject.AddComponent<Text>(); t.m_Duration = 1; });
                template.gameObject.SetActive(false);
                Scene.Set(s, "m_Template", template.gameObject);
                Scene.Set(s, "m_PoolCount", 2);
            });
            // The template is the spawner's first child, and first and second are the texts at
            // children 0 and 1 of a pool of two.
            Text first = spawner.GetComponentInChildren<Text>(true), second = spawner.transform.GetChild(1).GetComponent<Text>();

            // Without stacking, +2 waits while +1 shows. After its 1 s, +1 is switched off and +2
            // takes the second text.
            spawner.Pop("+1");
            spawner.Pop("+2");
            Assert.Equal("+1", first.text);
            Assert.False(second.gameObject.activeSelf);
            Frames(2, 0.5f);
            Assert.Equal(0.5f, first.color.a);
            Assert.False(first.gameObject.activeSelf);
            Assert.Equal("+2", second.text);
            Assert.True(second.gameObject.activeSelf);

            Frames(2, 0.5f);
            // With stacking allowed, +3 and +4 show together on both texts, and +5 waits until a
            // text frees up and then reuses the first one.
            Scene.Set(spawner, "m_AllowStack", true);
            spawner.Pop("+3");
            spawner.Pop("+4");
            spawner.Pop("+5");
            Assert.Equal("+4", second.text);
            Frames(2, 0.5f);
            Assert.Equal("+5", first.text);
            Assert.True(first.gameObject.activeSelf);
        }

        /// <summary>
        /// Bank records each coin's value as it arrives, then hands the coin back to the base
        /// class.
        /// </summary>
        private sealed class Bank : MiniMoneyzSpawner
        {
            public List<double> m_Banked = new List<double>();
            public override void MoneyzReachedDestination(MiniMoneyz money)
            {
                m_Banked.Add(money.MoneyValue);
                base.MoneyzReachedDestination(money);
            }
        }

        [Fact]
        public void ABurstSplitsTheAmountIntoWholeCoinsThatFlyToTheWalletAndReturnToThePool()
        {
            Transform canvas = Scene.Add<Canvas>("Canvas").transform;
            MiniMoneyz coin = Scene.Add<MiniMoneyz>("Coin");
            coin.m_Duration = 1;
            coin.m_TrailSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
            coin.m_TrailScaleCurve = coin.m_InitialDisplacementCurve = AnimationCurve.Linear(0, 1, 1, 1);
            coin.gameObject.SetActive(false);
            ObjectPool pool = Scene.Add<ObjectPool>("Pool", canvas, p => Scene.Set(p, "m_Prefab", coin.gameObject));
            Transform wallet = Scene.Node("Wallet", canvas).transform;
            wallet.position = new Vector3(100, 0, 0);
            Bank bank = Scene.Add<Bank>("Bank", canvas);
            Scene.Set(bank, "m_DestinationTransform", wallet);
            Scene.Set(bank, "m_MiniMoneyzPool", pool);
            // Coins fly for 1 s along a linear trail to the wallet at x 100. No single coin may be
            // worth more than 20, and a burst holds 1 to 5 coins.
            Scene.Set(bank, "m_MaximumValue", 20);
            Scene.Set(bank, "m_MinimumSpawnCount", 1);
            Scene.Set(bank, "m_MaximumSpawnCount", 5);

            bank.SpawnBurst(10, Vector3.zero);
            Frames(2, 0.5f);
            // The burst of 10 is split into whole coins of 3, 3 and 4, which sum to 10, recorded
            // in arrival order. After 1 s none of them is still active under the pool.
            Assert.Equal(new[] { 3.0, 3, 4 }, bank.m_Banked);
            Assert.Equal(50, pool.transform.GetChild(0).localPosition.x, 3);
            Assert.Empty(pool.GetComponentsInChildren<MiniMoneyz>());

            bank.SpawnBurst(10, Vector3.zero);
            // The second burst draws on the same pool, and the pool still holds three children
            // rather than growing.
            Assert.Equal(3, pool.transform.childCount);
        }
    }
}
