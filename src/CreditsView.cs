/*
 * Runs a looping credits roll. Setup hides the four character rigs and builds the ordered team
 * list, and StartAnimations shows the first member. ShowNextAnimation fills the labels, replays
 * the label intro and calls the member's intro, which appends a walk-in, an action and a hold to
 * the shared sequence and ends by calling the matching outro. Each outro replaces that sequence,
 * moves the character off screen, hides it and calls OnSequenceComplete, which advances and wraps
 * the index. OnNext cuts this chain short by killing the sequence and calling the outro directly,
 * and OnBack leaves for the settings scene.
 */
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CreditsView : strange.extensions.mediation.impl.View
{
    
    /// <summary>
    /// Must carry the DOTweenAnimation components played by id, LabelIntro when a member appears
    /// and LabelOutro when it leaves.
    /// </summary>
    public GameObject panel;
    public Text memberName;
    public Text memberPosition;
    
    /// <summary>
    /// Rigs shared by all scenes. The boss and prank rigs are skinned once in Setup. The staff rig
    /// is reskinned with a different figure in each scene that uses it.
    /// </summary>
    public BossCharacterController boss;
    public PrankGuyCharacterController prankGuy;
    public CharacterSpineController staffGuy;
    public CharacterSpineController bigGuy;
    
    /// <summary>
    /// Scene anchors. Their transform positions are the move targets, and their x values feed the
    /// direction and duration helpers.
    /// </summary>
    public CharacterMovementPosition leftPosition;
    public CharacterMovementPosition rightPosition;
    public CharacterMovementPosition centerPosition;
    public CharacterMovementPosition halfLeftPosition;
    
    /// <summary>
    /// Sequence of the scene now running. Intros append to the one made in ShowNextAnimation and
    /// each outro replaces it, so OnNext always kills the phase that is actually playing.
    /// </summary>
    private Sequence sequence;
    /// <summary>
    /// Ordered members. The roll plays them in this order and wraps after the last.
    /// </summary>
    private List<Teammember> team;
    /// <summary>
    /// Index into team, kept within 0 to team.Count - 1 by the modulo in OnSequenceComplete.
    /// </summary>
    private int memberIndex;
    /// <summary>
    /// Player skin from Setup. Its uniform and helmet are copied onto every staff and big figure.
    /// </summary>
    private CharacterSkinData skinData;
    /// <summary>
    /// Set by OnNext and cleared when the next member starts, so repeated presses within one member
    /// trigger its outro only once.
    /// </summary>
    private bool nextClicked;
    /// <summary>
    /// Must run before StartAnimations, since it builds team. It applies the player skin to the
    /// boss and prank rigs and hides all four rigs, so no character shows until its intro enables
    /// it.
    /// </summary>
    public void Setup(CharacterSkinData skinData)
    {
        this.skinData = skinData;
        boss.SetSkin(skinData);
        boss.characterContainer.gameObject.SetActive(false);
        prankGuy.SetSkin(skinData);
        prankGuy.skeletonAnimation.gameObject.SetActive(false);
        staffGuy.skeletonAnimation.gameObject.SetActive(false);
        bigGuy.skeletonAnimation.gameObject.SetActive(false);
        
        SetupTeam();
    }

    private void SetupTeam()
    {
        // A new list on each call, so calling Setup again does not duplicate members.
        team = new List<Teammember>();
        
        // Each entry pairs the labels with an intro and the outro that intro ends in. OnNext needs
        // the outro delegate to jump straight to it.
        team.Add(new Teammember("Alex Berger", "Driver Engineer", MartinIntro, MartinOutro));
        team.Add(new Teammember("Sam Keller", "Battalion Chief", FrankIntro, FrankOutro));
        team.Add(new Teammember("Jordan Lang", "Captain", FabianIntro, FabianOutro));
        team.Add(new Teammember("Robin Hart", "Lieutenant", ThiesIntro, ThiesOutro));
        team.Add(new Teammember("Kim Vogt", "Firefighter", ChristianIntro, ChristianOutro));
        team.Add(new Teammember("Lee Brandt", "Paramedic", MarioIntro, MarioOutro));
        team.Add(new Teammember("Pat Winter", "Drill Instructor", TimoIntro, TimoOutro));
        team.Add(new Teammember("Dana Roth", "Fire Chief", VerenaIntro, VerenaOutro));
        team.Add(new Teammember("Noa Falk", "Ambulance Commander", AntoniaIntro, AntoniaOutro));
    }

    /// <summary>
    /// Restarts the roll at the first member.
    /// </summary>
    public void StartAnimations()
    {
        memberIndex = 0;
        ShowNextAnimation();
    }

    /// <summary>
    /// Order matters here: the new sequence must exist before the intro runs, because most intros
    /// append their tweens to it rather than making their own.
    /// </summary>
    void ShowNextAnimation()
    {
        nextClicked = false;
        Teammember member = team[memberIndex];
        sequence = DOTween.Sequence();
        memberName.text = member.name;
        memberPosition.text = member.position;
        // Looked up on each call, so the panel must hold a DOTweenAnimation with id LabelIntro.
        panel.GetComponent<DOTweenAnimation>().DORestartById("LabelIntro");
        member.introAnimation.Invoke();
    }

    /// <summary>
    /// Called from the final callback of every outro. Example with nine members: after index 8 the
    /// increment gives 9, and 9 % 9 returns to 0, so the roll loops without end.
    /// </summary>
    void OnSequenceComplete()
    {
        memberIndex++;
        memberIndex %= team.Count;
        ShowNextAnimation();
    }

    /// <summary>
    /// Boss scene. The container is reset, enabled and placed on the right anchor, then runs
    /// linearly to the center. There it pulls and yells through the megaphone, and after a 4.5
    /// second hold it calls its outro.
    /// </summary>
    public void TimoIntro()
    {
        boss.ResetState();
        boss.characterContainer.gameObject.SetActive(true);
        boss.characterContainer.transform.position = rightPosition.transform.position;
        boss.spineCharacterController.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(rightPosition.x, centerPosition.x));
        // The speed argument 10 and the value 0.2 are passed alongside both x positions. Every
        // staff scene uses the same pair, while the big figure passes 5.
        sequence.Append(boss.characterContainer.transform.DOMove(centerPosition.transform.position, AnimationUtils.GetDuration(rightPosition.x, centerPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() =>
        {
            // Both clips are queued on track 0 behind the running clip, so pull and then yell play
            // in order once the run ends.
            boss.skeletonAnimation.state.AddAnimation(0, "megaphone-pull", false, 0);
            boss.skeletonAnimation.state.AddAnimation(0, "megaphone-yell", false, 0);
        });
        sequence.AppendInterval(4.5f);
        sequence.AppendCallback(() =>
        {
            TimoOutro();
        });
    }

    /// <summary>
    /// The duration starts from the container's current x rather than the center, so the run-off
    /// time matches the distance even when OnNext fires while the boss is still running in.
    /// </summary>
    public void TimoOutro()
    {
        sequence = DOTween.Sequence();
        panel.GetComponent<DOTweenAnimation>().DORestartById("LabelOutro");
        boss.skeletonAnimation.state.SetAnimation(0, "run", true);
        sequence.Append(boss.characterContainer.transform.DOMove(leftPosition.transform.position, AnimationUtils.GetDuration(boss.characterContainer.transform.position.x, leftPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() =>
        {
            Debug.Log("callback");
            // Hiding the container before OnSequenceComplete keeps the boss off screen while the
            // next member's intro starts in the same callback.
            boss.characterContainer.gameObject.SetActive(false);
            OnSequenceComplete();
        });
    }

    /// <summary>
    /// The prank character appears in place and does not move. Appear, blink and idle are queued on
    /// track 0 and the rig is enabled afterwards. A fresh sequence replaces the empty one from
    /// ShowNextAnimation and only holds 7 seconds before the outro.
    /// </summary>
    public void ThiesIntro()
    {
        prankGuy.skeletonAnimation.state.SetAnimation(0, "appear", false);
        prankGuy.skeletonAnimation.state.AddAnimation(0, "blink", false, 0);
        prankGuy.skeletonAnimation.state.AddAnimation(0, "idle", false, 0);
        prankGuy.skeletonAnimation.gameObject.SetActive(true);
        sequence = DOTween.Sequence();
        sequence.AppendInterval(7f);
        sequence.AppendCallback(() =>
        {
            ThiesOutro();
        });     
    }

    void ThiesOutro()
    {
        // Clearing the tracks drops any still-queued blink or idle, and the setup pose resets
        // bones they left behind. This lets disappear start from a clean pose even when OnNext
        // cuts the intro short.
        prankGuy.skeletonAnimation.state.ClearTracks();
        prankGuy.skeletonAnimation.skeleton.SetToSetupPose();
        prankGuy.skeletonAnimation.state.SetAnimation(0, "disappear", false);
        panel.GetComponent<DOTweenAnimation>().DORestartById("LabelOutro");
        sequence = DOTween.Sequence();
        // The 3 second wait lets disappear play before the rig is hidden.
        sequence.AppendInterval(3f);
        sequence.AppendCallback(() =>
        {
            prankGuy.skeletonAnimation.gameObject.SetActive(false);
            OnSequenceComplete();
        });     
    }

    /// <summary>
    /// Staff rig as figure2, entering from the left: it runs to center, waves, holds 3 seconds,
    /// then the outro runs it back left. The skin is rebuilt from the stored uniform and helmet
    /// because several scenes share this rig with different figures.
    /// </summary>
    public void MartinIntro()
    {
        staffGuy.skeletonAnimation.gameObject.SetActive(true);
        staffGuy.SetSkin(new CharacterSkinData{character = "figure2", uniform = skinData.uniform, helmet = skinData.helmet});
        staffGuy.skeletonAnimation.gameObject.transform.position = leftPosition.transform.position;
        staffGuy.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(leftPosition.x, centerPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(centerPosition.transform.position, AnimationUtils.GetDuration(leftPosition.x, centerPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        // The direction argument runs from left to center, so the wave keeps the facing the figure
        // walked in with.
        sequence.AppendCallback(() => { staffGuy.SetState(CharacterSpineController.State.Wave, AnimationUtils.GetDirection(leftPosition.x, centerPosition.x)); });
        sequence.AppendInterval(3f);
        sequence.AppendCallback(() =>
        {
            MartinOutro();
        });
    }

    /// <summary>
    /// Direction and duration are computed from center to left. The figure then runs off to the
    /// left anchor, is hidden, and the roll advances.
    /// </summary>
    public void MartinOutro()
    {
        sequence = DOTween.Sequence();
        panel.GetComponent<DOTweenAnimation>().DORestartById("LabelOutro");
        staffGuy.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(centerPosition.x ,leftPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(leftPosition.transform.position, AnimationUtils.GetDuration(centerPosition.x, leftPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() =>
        {
            staffGuy.skeletonAnimation.gameObject.SetActive(false);
            OnSequenceComplete();
        });
    }

    /// <summary>
    /// Staff rig as figure7, coming from the right in the mask-run state and throwing the mask at
    /// center. After 3.45 seconds its outro runs it off to the left, still in the mask-run state.
    /// </summary>
    public void FrankIntro()
    {
        staffGuy.skeletonAnimation.gameObject.SetActive(true);
        staffGuy.SetSkin(new CharacterSkinData{character = "figure7", uniform = skinData.uniform, helmet = skinData.helmet});
        staffGuy.skeletonAnimation.gameObject.transform.position = rightPosition.transform.position;
        staffGuy.SetState(CharacterSpineController.State.RunMask, AnimationUtils.GetDirection(rightPosition.x, centerPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(centerPosition.transform.position, AnimationUtils.GetDuration(rightPosition.x, centerPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        // The direction from left toward half-left sets the throw's facing on its own, whatever
        // way the figure arrived from.
        sequence.AppendCallback(() => { staffGuy.SetState(CharacterSpineController.State.ThrowMask, AnimationUtils.GetDirection(leftPosition.x, halfLeftPosition.x)); });
        sequence.AppendInterval(3.45f);
        sequence.AppendCallback(() =>
        {
            FrankOutro();
        });
    }
    
    public void FrankOutro()
    {
        sequence = DOTween.Sequence();
        panel.GetComponent<DOTweenAnimation>().DORestartById("LabelOutro");
        staffGuy.SetState(CharacterSpineController.State.RunMask, AnimationUtils.GetDirection(centerPosition.x ,leftPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(leftPosition.transform.position, AnimationUtils.GetDuration(centerPosition.x, leftPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() =>
        {
            staffGuy.skeletonAnimation.gameObject.SetActive(false);
            OnSequenceComplete();
        });
    }

    /// <summary>
    /// Big figure, skinned through SpineSkineUtils with figure-big2 and the player skin. It is
    /// flipped on the x axis and runs from the left anchor to half-left with speed argument 5
    /// instead of 10.
    /// </summary>
    public void ChristianIntro()
    {
        bigGuy.skeletonAnimation.gameObject.SetActive(true);
        SpineSkineUtils.SetDriverSkin(bigGuy.skeletonAnimation, skinData, "figure-big2");
        bigGuy.skeletonAnimation.skeleton.flipX = true;
        bigGuy.skeletonAnimation.transform.position = leftPosition.transform.position;
        bigGuy.skeletonAnimation.state.SetAnimation(0, "run", true);
        sequence.Append(bigGuy.skeletonAnimation.transform.DOMove(halfLeftPosition.transform.position, AnimationUtils.GetDuration(leftPosition.x, halfLeftPosition.x, 5f, 0.2f)).SetEase(Ease.Linear));
        // Queued on track 0 behind the looping run, so the looping nose-pick idle follows it. The
        // 4 second interval then holds the pose.
        sequence.AppendCallback(() => { bigGuy.skeletonAnimation.state.AddAnimation(0, "idle-nosepick", true, 0); });
        sequence.AppendInterval(4f);
        sequence.AppendCallback(() =>
        {
            ChristianOutro();
        });
    }

    public void ChristianOutro()
    {
        // Clears the flip set by the intro, so the run back toward the left anchor plays
        // unflipped.
        bigGuy.skeletonAnimation.skeleton.flipX = false;
        sequence = DOTween.Sequence();
        panel.GetComponent<DOTweenAnimation>().DORestartById("LabelOutro");
        bigGuy.skeletonAnimation.state.SetAnimation(0, "run", true);
        sequence.Append(bigGuy.skeletonAnimation.transform.DOMove(leftPosition.transform.position, AnimationUtils.GetDuration(halfLeftPosition.x, leftPosition.x, 5f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() =>
        {
            bigGuy.skeletonAnimation.gameObject.SetActive(false);
            OnSequenceComplete();
        });
    }

    /// <summary>
    /// Staff rig as figure5, entering from the left in the panic state and turning shocked at
    /// center. After 3 seconds it panics off to the right.
    /// </summary>
    public void AntoniaIntro()
    {
        staffGuy.skeletonAnimation.gameObject.SetActive(true);
        staffGuy.SetSkin(new CharacterSkinData{character = "figure5", uniform = skinData.uniform, helmet = skinData.helmet});
        staffGuy.skeletonAnimation.gameObject.transform.position = leftPosition.transform.position;
        staffGuy.SetState(CharacterSpineController.State.Panic, AnimationUtils.GetDirection(leftPosition.x, centerPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(centerPosition.transform.position, AnimationUtils.GetDuration(leftPosition.x, centerPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() => { staffGuy.SetState(CharacterSpineController.State.Shocked, AnimationUtils.GetDirection(leftPosition.x, centerPosition.x)); });
        sequence.AppendInterval(3f);
        sequence.AppendCallback(() =>
        {
            AntoniaOutro();
        });
    }
    
    /// <summary>
    /// Exits to the right, so direction and duration are taken from center to right.
    /// </summary>
    public void AntoniaOutro()
    {
        sequence = DOTween.Sequence();
        panel.GetComponent<DOTweenAnimation>().DORestartById("LabelOutro");
        staffGuy.SetState(CharacterSpineController.State.Panic, AnimationUtils.GetDirection(centerPosition.x ,rightPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(rightPosition.transform.position, AnimationUtils.GetDuration(centerPosition.x, rightPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() =>
        {
            staffGuy.skeletonAnimation.gameObject.SetActive(false);
            OnSequenceComplete();
        });
    }
    
    /// <summary>
    /// Staff rig as figure2 again. It runs in from the left to cheer at center for 3.1 seconds,
    /// then leaves to the right instead of back left.
    /// </summary>
    public void FabianIntro()
    {
        staffGuy.skeletonAnimation.gameObject.SetActive(true);
        staffGuy.SetSkin(new CharacterSkinData{character = "figure2", uniform = skinData.uniform, helmet = skinData.helmet});
        staffGuy.skeletonAnimation.gameObject.transform.position = leftPosition.transform.position;
        staffGuy.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(leftPosition.x, centerPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(centerPosition.transform.position, AnimationUtils.GetDuration(leftPosition.x, centerPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() => { staffGuy.SetState(CharacterSpineController.State.Cheer, AnimationUtils.GetDirection(leftPosition.x, centerPosition.x)); });
        sequence.AppendInterval(3.1f);
        sequence.AppendCallback(() =>
        {
            FabianOutro();
        });  
    }
    
    public void FabianOutro()
    {
        sequence = DOTween.Sequence();
        panel.GetComponent<DOTweenAnimation>().DORestartById("LabelOutro");
        staffGuy.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(centerPosition.x ,rightPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(rightPosition.transform.position, AnimationUtils.GetDuration(centerPosition.x, rightPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() =>
        {
            staffGuy.skeletonAnimation.gameObject.SetActive(false);
            OnSequenceComplete();
        });
    }

    /// <summary>
    /// Staff rig as figure1, running from the right anchor to half-left, where it plays the tickle
    /// state. After 3.1 seconds the outro runs it from half-left off to the left.
    /// </summary>
    public void MarioIntro()
    {
        staffGuy.skeletonAnimation.gameObject.SetActive(true);
        staffGuy.SetSkin(new CharacterSkinData{character = "figure1", uniform = skinData.uniform, helmet = skinData.helmet});
        staffGuy.skeletonAnimation.gameObject.transform.position = rightPosition.transform.position;
        staffGuy.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(rightPosition.x, halfLeftPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(halfLeftPosition.transform.position, AnimationUtils.GetDuration(rightPosition.x, halfLeftPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() => { staffGuy.SetState(CharacterSpineController.State.Tickle, AnimationUtils.GetDirection(leftPosition.x, centerPosition.x)); });
        sequence.AppendInterval(3.1f);
        sequence.AppendCallback(() =>
        {
            MarioOutro();
        });  
    }
    
    public void MarioOutro()
    {
        sequence = DOTween.Sequence();
        panel.GetComponent<DOTweenAnimation>().DORestartById("LabelOutro");
        staffGuy.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(halfLeftPosition.x ,leftPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(leftPosition.transform.position, AnimationUtils.GetDuration(halfLeftPosition.x, leftPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() =>
        {
            staffGuy.skeletonAnimation.gameObject.SetActive(false);
            OnSequenceComplete();
        });
    }

    /// <summary>
    /// Staff rig as figure4, running from the left anchor to half-left and playing the ask state.
    /// The outro then runs it from half-left across to the right anchor.
    /// </summary>
    public void VerenaIntro()
    {
        staffGuy.skeletonAnimation.gameObject.SetActive(true);
        staffGuy.SetSkin(new CharacterSkinData{character = "figure4", uniform = skinData.uniform, helmet = skinData.helmet});
        staffGuy.skeletonAnimation.gameObject.transform.position = leftPosition.transform.position;
        staffGuy.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(leftPosition.x, halfLeftPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(halfLeftPosition.transform.position, AnimationUtils.GetDuration(leftPosition.x, halfLeftPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() => { staffGuy.SetState(CharacterSpineController.State.Ask, AnimationUtils.GetDirection(leftPosition.x, halfLeftPosition.x)); });
        sequence.AppendInterval(3.1f);
        sequence.AppendCallback(() =>
        {
            VerenaOutro();
        });  
    }
    
    public void VerenaOutro()
    {
        sequence = DOTween.Sequence();
        panel.GetComponent<DOTweenAnimation>().DORestartById("LabelOutro");
        staffGuy.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(halfLeftPosition.x ,rightPosition.x));
        sequence.Append(staffGuy.skeletonAnimation.gameObject.transform.DOMove(rightPosition.transform.position, AnimationUtils.GetDuration(halfLeftPosition.x, rightPosition.x, 10f, 0.2f)).SetEase(Ease.Linear));
        sequence.AppendCallback(() =>
        {
            staffGuy.skeletonAnimation.gameObject.SetActive(false);
            OnSequenceComplete();
        });
    }

    /// <summary>
    /// Skips to the current member's outro. Killing the sequence first stops the pending intro
    /// callback from calling the outro a second time; the outro then builds its own sequence.
    /// Example: a press during the boss run-in kills the move, and the boss outro runs it from
    /// wherever it stopped to the left anchor.
    /// </summary>
    public void OnNext()
    {
        if (!nextClicked)
        {
            sequence.Kill();
            team[memberIndex].outroAnimation.Invoke();
            nextClicked = true;
        }
    }

    /// <summary>
    /// Returns to settings. The settings scene is loaded additively before the credits scene is
    /// unloaded. Once unloading has finished, assets that are no longer referenced are released
    /// with Resources.UnloadUnusedAssets. The running sequence is killed first, so that none of
    /// its callbacks touches the characters of the unloaded scene.
    /// </summary>
    public void OnBack()
    {
        sequence.Kill();
        Singleton.Get<AudioService>().PlayEffect(AudioId.UIButtonClickedStandard);
        SceneManager.LoadSceneAsync("08_Settings", LoadSceneMode.Additive);
        AsyncOperation unloading = SceneManager.UnloadSceneAsync("09_Credits");
        unloading.completed += obj => { Resources.UnloadUnusedAssets(); };
    }
}
