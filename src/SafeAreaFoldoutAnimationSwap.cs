/*
 * Chooses between a normal and a safe-area version of a foldout animation, depending on whether
 * the screen's safe area is inset on this element's side. The choice is redone on each service
 * change, on any orientation change seen in Update, and in editor or debug builds when the
 * simulated notch side changes. Swapping clips keeps the playback position and speed.
 */
using UnityEngine;
using System.Collections;
using TordeRel;
using RSG;
using BridgeConstructorModel;

public class SafeAreaFoldoutAnimationSwap : InitializationBehaviour {

    public enum Side {
        Left,
        Right
    }

    public SafeAreaFoldoutAnimationSwap.Side side;
    public AnimationClip normalClip;
    public AnimationClip safeAreaClip;
    /// <summary>
    /// Any other starting orientation triggers a re-evaluation on the first Update.
    /// </summary>
    ScreenOrientation lastOrientation = ScreenOrientation.LandscapeLeft;
    Animation ani;

    public bool debugNotch = false;
    public Side debugNotchSide;
    Side lastDebugNotchSide;
    AnimationClip _currentPlayingAnimationClip;
    public AnimationClip currentPlayingAnimationClip {
        get { return _currentPlayingAnimationClip; }
        private set {

            // With no previous clip the new one starts held at its end: time 1, speed 0.
            float normalizedTime = _currentPlayingAnimationClip == null ? 1f : currentPlayingAnimationState.normalizedTime;
            float speed = _currentPlayingAnimationClip == null ? 0f : currentPlayingAnimationState.speed;
            ani.Stop();

            _currentPlayingAnimationClip = value;
            AnimationState state = currentPlayingAnimationState;
            state.speed = speed;
            state.normalizedTime = normalizedTime;
            // ClampForever holds the last frame instead of resetting when playback ends.
            state.wrapMode = WrapMode.ClampForever;
            ani.Play(state.clip.name);
        }
    }

    public AnimationState currentPlayingAnimationState {
        get {
            if(currentPlayingAnimationClip == null) {
                return null;
            }
            
            // The clip must be added to the Animation component under this name.
            return ani[ currentPlayingAnimationClip.name ];
        }
    }

    protected override IEnumerable AwakeEx() {
        yield return base.AwakeEx();
        ani = GetComponent<Animation>();
        if(this.side == Side.Left) {
            Vector2 device = new Vector2(Screen.width, Screen.height);
            Debug.Log("Screen-Size: " + device + " -- SafeArea: " + Screen.safeArea);
        }
    }

    void Update() {
        if(Application.isEditor || Debug.isDebugBuild) {
            if(debugNotch) {
                if(lastDebugNotchSide != debugNotchSide) {
                    lastDebugNotchSide = debugNotchSide;
                    OnServiceChanged();
                }
            } else {
                // Keeping the last side opposite means switching debugNotch on re-evaluates on the
                // first frame.
                lastDebugNotchSide = debugNotchSide == Side.Left ? Side.Right : Side.Left;
            }
        }
        
        if(Screen.orientation != lastOrientation) {
            lastOrientation = Screen.orientation;
            OnServiceChanged();
        }
    }

    protected override void OnServiceChanged() {
        base.OnServiceChanged();

        Rect safeArea = Screen.safeArea;
        if(Application.isEditor || Debug.isDebugBuild) {
            if(debugNotch) {
                // A simulated 30-pixel notch: on the left, x is 30; on the right, the area ends 30
                // pixels short of the screen edge.
                safeArea.width = Screen.width - 30;
                if(debugNotchSide == Side.Left) {
                    safeArea.x = 30;
                } else {
                    safeArea.x = 0;
                }
            }
        }

        // Width 1000 with safe area x 40 and width 920: the left side sees x ≠ 0 and the right
        // side sees 960 ≠ 1000, so both pick the safe-area clip.
        currentPlayingAnimationClip = (side == Side.Left && safeArea.x != 0) || (side == Side.Right && safeArea.x + safeArea.width != Screen.width) ? safeAreaClip : normalClip;
    }
}
