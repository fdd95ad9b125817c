/* The parent area and rate-us screens (UIScreenMediator state machine) and the parental gate. */
using System;
using System.Collections.Generic;
using System.Linq;
using DranoZa;
using Fabric.Answers;
using UnityEngine;
using Xunit;

public class ParentAreaTests
{
    /// <summary>
    /// Well-formed payloads for show and hide requests; the malformed-request test sends a bare
    /// string instead to trigger the parse failure.
    /// </summary>
    static readonly List<UIScreenId> ParentArea = new List<UIScreenId> { UIScreenId.ParentArea };
    static readonly List<UIScreenId> RateUs = new List<UIScreenId> { UIScreenId.RateUs };

    /// <summary>
    /// Every screen of the view starts hidden so tests can watch each appear, and the more-apps
    /// screen gets a single LittleBuilders icon to touch.
    /// </summary>
    static ParentAreaView BuildParentArea() => Screens.Build<ParentAreaView>("04_Home", v =>
    {
        foreach (var screen in new[] { v.content, v.moreAppsScreen, v.teamScreen, v.parentGate.container }) screen.SetActive(false);
        Screens.Child<AppIconView>(v.moreAppsScreen.transform, icon => icon.id = AppId.LittleBuilders);
    });

    static void Back()
    {
        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(1.1f);
    }

    [Fact]
    public void ParentAreaSlidesInGatesEveryLinkAndShowsHomeWhenClosed()
    {
        TestGame.Start();
        var view = BuildParentArea();
        var shown = Screens.Heard(UIEventId.UI_SCREENS_SHOW);
        // Opening from the home view shows the content at once; the 0.8 s runs let each slide
        // finish.
        Screens.Build<HomeView>("04_Home").OnParentArea();
        Assert.True(view.content.activeSelf);
        TestGame.Run(0.8f);

        view.OnMoreApps();
        TestGame.Run(0.8f);
        Assert.True(view.moreAppsScreen.activeSelf);
        // The icon touch only opens the gate; the store page opens after a correct answer, and the
        // click is logged once with the app id.
        view.moreAppsScreen.GetComponentInChildren<AppIconView>().OnTouch();
        Assert.True(view.parentGate.container.activeSelf);
        Assert.Empty(EngineHost.OpenedUrls);
        Screens.Answer(view.parentGate, true);
        Assert.Equal(new[] { "market://details?id=com.dortetro.littlebuilders" }, EngineHost.OpenedUrls);
        Assert.Equal(AppId.LittleBuilders.ToString(), Assert.Single(Answers.Logged, e => e.name == "ClickedCrossLinking").attributes["appIdStr"]);
        Back();
        Assert.False(view.moreAppsScreen.activeSelf);
        view.OnTeam();
        TestGame.Run(0.8f);
        Assert.True(view.teamScreen.activeSelf);
        Back();
        Assert.False(view.teamScreen.activeSelf);

        // Each link opens nothing until the gate is answered correctly; with the icon that makes
        // six opens, and six distinct URLs means each goes somewhere different.
        foreach (Action link in new Action[] { view.OnNewsletter, view.OnTeamSite, view.OnFacebook, view.OnTwitter, view.OnYoutube })
        {
            int opened = EngineHost.OpenedUrls.Count;
            link();
            Assert.Equal(opened, EngineHost.OpenedUrls.Count);
            Screens.Answer(view.parentGate, true);
            Assert.Equal(opened + 1, EngineHost.OpenedUrls.Count);
        }
        Assert.Equal(6, new HashSet<string>(EngineHost.OpenedUrls).Count);

        // Asking for rate-us broadcasts a show request naming it; closing later broadcasts one
        // naming Home.
        view.ShowRateUs();
        Assert.Contains(shown, e => e.data is List<UIScreenId> ids && ids.Contains(UIScreenId.RateUs));
        view.Close();
        TestGame.Run(0.8f);
        Assert.False(view.content.activeSelf);
        Assert.Contains(shown, e => e.data is List<UIScreenId> ids && ids.Contains(UIScreenId.Home));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void RateUsLeadsToRatingOrSupportThroughTheGateAndClosesOnNoOrBack()
    {
        TestGame.Start();
        var view = Screens.Build<RateUsView>("04_Home", v =>
        {
            foreach (var popup in new[] { v.content, v.likeUsPopup, v.rateUsPopup, v.supportPopup }) popup.gameObject.SetActive(false);
        });
        // Sends a show request and waits 1.1 s; the like-us popup is always the first step.
        void Open()
        {
            TestGame.Dispatch(UIEventId.UI_SCREENS_SHOW, RateUs);
            TestGame.Run(1.1f);
            Assert.True(view.likeUsPopup.gameObject.activeSelf);
        }
        void Tap(Action button)
        {
            button();
            TestGame.Run(1.1f);
        }

        Open();
        Tap(view.OnLikeYes);
        Assert.True(view.rateUsPopup.gameObject.activeSelf);
        Assert.False(view.likeUsPopup.gameObject.activeSelf);
        // Rating goes through the gate to this app's store page, after which the screen closes.
        view.OnRateYes();
        Screens.Answer(view.parentGate, true);
        Assert.Equal("market://details?id=" + Application.identifier, Assert.Single(EngineHost.OpenedUrls));
        TestGame.Run(1.1f);
        Assert.False(view.content.gameObject.activeSelf);

        Open();
        Tap(view.OnLikeNo);
        Assert.True(view.supportPopup.gameObject.activeSelf);
        // A wrong gate answer opens nothing; answering correctly on the next try opens the support
        // page as the second URL.
        view.OnSupportYes();
        Screens.Answer(view.parentGate, false);
        Assert.Single(EngineHost.OpenedUrls);
        view.OnSupportYes();
        Screens.Answer(view.parentGate, true);
        Assert.Equal("http://www.studio.example/help/", EngineHost.OpenedUrls[1]);
        TestGame.Run(1.1f);
        Assert.False(view.content.gameObject.activeSelf);

        // The three ways out that open nothing: declining to rate, declining support, and the back
        // key on the first popup; the URL count stays at two.
        foreach (var (like, no) in new (Action, Action)[] { (view.OnLikeYes, view.OnRateNo), (view.OnLikeNo, view.OnSupportNo), (null, Back) })
        {
            Open();
            if (like != null) Tap(like);
            Tap(no);
            Assert.False(view.content.gameObject.activeSelf);
        }
        Assert.Equal(2, EngineHost.OpenedUrls.Count);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void GateCallsSuccessOnTheRightSumFailureOnAWrongOneAndCancelOnClose()
    {
        TestGame.Start();
        var gate = Screens.Build<FSGateView>("04_Home", g => g.container.SetActive(false));
        var calls = new List<string>();
        void Show() => gate.Show(() => calls.Add("success"), () => calls.Add("failure"), () => calls.Add("cancel"));

        Show();
        Assert.True(gate.container.activeSelf);
        // The task text has the form 'a+b='; its first two parts are summed, so '3+4=' gives '7'.
        string right = gate.task.text.Split('+', '=').Take(2).Sum(s => int.Parse(s)).ToString();
        // After a leading '0' the right answer is not taken: the result stays '0', and 0.6 s later
        // failure is reported and the gate hides.
        gate.OnNumberClick("0");
        gate.OnNumberClick(right);
        Assert.Equal("0", gate.result.text);
        TestGame.Run(0.6f);
        Assert.Equal(new[] { "failure" }, calls);
        Assert.False(gate.container.activeSelf);

        // Showing again starts with an empty result; a correct answer and a close then add success
        // and cancel once each.
        Show();
        Assert.Equal("", gate.result.text);
        Screens.Answer(gate, true);
        Show();
        gate.OnCloseClick();
        Assert.Equal(new[] { "failure", "success", "cancel" }, calls);
        Assert.False(gate.container.activeSelf);

        // With only a success callback, a wrong answer or a close adds nothing, so the count stays
        // at three.
        gate.Show(() => calls.Add("success"));
        Screens.Answer(gate, false);
        gate.Show(() => calls.Add("success"));
        gate.OnCloseClick();
        Assert.Equal(3, calls.Count);
    }

    [Fact]
    public void ScreenTakesInputOnlyWhenShownAndDropsRepeatedMalformedAndStaleRequests()
    {
        TestGame.Start();
        var view = BuildParentArea();
        var hides = Screens.Heard(UIEventId.UI_SCREENS_HIDE);

        // A string payload is rejected with a log; a request for another screen does not show this
        // one.
        TestGame.Dispatch(UIEventId.UI_SCREENS_SHOW, "ParentArea");
        Assert.True(TestGame.Logged("Failed to parse ids"));
        TestGame.Dispatch(UIEventId.UI_SCREENS_SHOW, RateUs);
        Assert.False(view.content.activeSelf);

        // A show request that arrives while the screen is closing keeps it open: no hide is sent
        // and it settles at x = 0.
        TestGame.Dispatch(UIEventId.UI_SCREENS_SHOW, ParentArea);
        TestGame.Run(0.3f);
        view.Close();
        TestGame.Dispatch(UIEventId.UI_SCREENS_SHOW, ParentArea);
        TestGame.Run(1f);
        Assert.Empty(hides);
        Assert.Equal(0f, view.content.transform.position.x);
        // Closing twice in a row sends a single hide.
        view.Close();
        view.Close();
        Assert.Single(hides);
        TestGame.Run(1f);
        Assert.False(view.content.activeSelf);

        // A hide dispatched mid slide-in is the second hide heard; the Close after it adds no
        // third, and the screen is hidden 1 s later.
        TestGame.Dispatch(UIEventId.UI_SCREENS_SHOW, ParentArea);
        TestGame.Run(0.3f);
        TestGame.Dispatch(UIEventId.UI_SCREENS_HIDE, ParentArea);
        TestGame.Run(0.5f);
        view.Close();
        Assert.Equal(2, hides.Count);
        TestGame.Run(0.5f);
        Assert.False(view.content.activeSelf);
    }
}
