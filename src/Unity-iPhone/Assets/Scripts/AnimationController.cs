/*
 * Drives a character's head and body Animation components: it picks clips from movement direction,
 * from predicted ball positions and from match events, plays them on both rigs, and raises
 * OnAnimationChanged with each new clip name. Initialize must run after Awake and before any play
 * or timing call, because most methods index bodyAnimation and read per-clip data from
 * AnimationAdjust without checking. TargetedMovement's start and stop events drive footwork cycles
 * and the return to idle. Hit, serve and cinematic coroutines clear canInterrupt until a chosen
 * normalized time, so ordinary cross-fades are ignored until then. All turning goes through one
 * RotationCoroutine, which each new request stops and replaces.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AnimationController : MonoBehaviour
{
	private Animation headAnimation;
    private Animation bodyAnimation;
    private LookAtTarget lookAtTargetScript;
    private CopyPosition copyPositionScript;
    private CopyRotation copyRotationScript;
    private TargetedMovement movementScript;
    private Transform thisTransform;
    private GameObject thisGameObject;
    private CharacterStatus characterStatus;
    private Stamina stamina;
	private AnimationAdjust animationAdjust;
    /// <summary>
    /// Facing captured in Awake; ResetRotation, WaitForResetRotation and the diagonal shuffles in
    /// StartMoving_Old all turn the character back to this yaw.
    /// </summary>
    private Vector3 defaultEulerAngles;
    private bool isAnimationInitialized;
    /// <summary>
    /// Set by WaitForSkipAnimation and polled by WaitForAnimation, so one tap ends the wait. Both
    /// flags are shared by every wait running at once, and each skippable wait resets skipAnimation
    /// when it starts.
    /// </summary>
    private bool skipAnimation;
    private bool isWaitingForAnimation;
    private AnimationState[] animationClips;
    private int index;
    /// <summary>
    /// Playback speed assumed by CheckCharacterCanReachInTime when it turns a clip's hit fraction
    /// into seconds. A higher value makes every clip look quicker to its contact frame and so
    /// reachable from farther away.
    /// </summary>
    private float maxAnimationSpeed = 2.0f;
    /// <summary>
    /// Gate read by PlayAnimation and CrossFadeAnimation: while false, only calls with
    /// forceInterrupt set change the clip. Hit, serve, fail and point coroutines set it false for
    /// their wait and back to true only when that wait completes.
    /// </summary>
    private bool canInterrupt = true;
    private string currentAnimationName = string.Empty;

    /// <summary>
    /// Pools for ExtRandom.Choice. The point win and lose pools pass through
    /// GetRandomClipNameForPointWinLose, which removes clips that are not loaded or that would walk
    /// the character out of its court zone.
    /// </summary>
    private string[] IdleClips = new string[] { Clips.Idle_01, Clips.Idle_02 };
    private string[] CatchIdleClips = new string[] { Clips.CatchIdle_01, Clips.CatchIdle_02 };
    private string[] PointWinClips = new string[] { Clips.PointWin_01, Clips.PointWin_02, Clips.PointWin_03, Clips.GameWin_01, Clips.GameWin_02, Clips.GameWin_03, Clips.GameWin_04, Clips.New_Win_Moves };
    private string[] PointLoseClips = new string[] { Clips.PointLose_02, Clips.GameLose_01, Clips.GameLose_02, Clips.New_Lose_Moves };
    private string[] GameLoseClips = new string[] { Clips.MatchLose_01, Clips.MatchLose_02 };
    /// <summary>
    /// Exclusion lists for GetRandomClipNameForPointWinLose: WalkBackwardClips is skipped when the
    /// character stands in the Back zone, WalkForwardClips when it stands in the Front zone.
    /// </summary>
    private string[] WalkBackwardClips = new string[] { Clips.PointLose_02, Clips.PointWin_01, Clips.PointWin_02, Clips.PointWin_03 };
    private string[] WalkForwardClips = new string[] { Clips.GameWin_01, Clips.GameWin_04, Clips.GameLose_01 };

    // Animation clips

    public struct Clips
    {
        // extras
        private const string extra = "_extra";
        /// <summary>
        /// These suffixes are joined at compile time, so a constant such as OverheadShot_Fast holds
        /// the base name with "_extra" already appended. The body rig and AnimationAdjust must know
        /// the clip under that full suffixed name.
        /// </summary>
        private const string added = "_added";

        // idle
        public const string Idle_01 = "idle_pose_01";
        public const string Idle_02 = "idle_pose_02";

        // walk
        public const string Walk_Back = "footworks_back_walk_loop";
        public const string Walk_Front = "footworks_front_walk_loop";

        // shuffle
        public const string Shuffle_Back = "footworks_back_shuffle_fix_loop";
        public const string Shuffle_Front = "footworks_front_shuffle_loop";
        public const string Shuffle_Left = "footworks_left_shuffle_loop";
        public const string Shuffle_Right = "footworks_right_shuffle_loop";
        public const string Shuffle_Front_Left = "addon_footwalk_front_left_loop";
        public const string Shuffle_Front_Right = "addon_footwalk_front_right_loop";
        public const string Shuffle_Back_Left = "addon_footwalk_back_left_loop";
        public const string Shuffle_Back_Right = "addon_footwalk_back_right_loop";

        // catch idle
        public const string CatchIdle_01 = "catch_idle_01";
        public const string CatchIdle_02 = "catch_idle_02";
        public const string CatchIdle_03 = "catch_idle_03";

        // hit
        public const string OverheadShot_Fast = "overhead_fast_clear_shot" + extra;
        public const string OverheadShot_Slow = "overhead_slow_clear_shot" + extra;
        public const string OverheadShot_Fast_BackhandSide = "overhead_backhand_fast_clear_shot" + extra;
        public const string OverheadShot_Slow_BackhandSide = "overhead_backhand_slow_clear_shot" + extra;
        public const string OverheadShot_Fast_ForehandSide = "overhead_forehand_fast_clear_shot" + extra;
        public const string OverheadShot_Slow_ForehandSide = "overhead_forehand_slow_clear_shot" + extra;
        public const string Backhand_Shot = "backhand_shots" + extra;
        public const string Backhand_Smash = "backhand_smash" + extra;
        public const string Net_Play_Forehand = "net_play_forehand" + extra;
        public const string Net_Play_Backhand = "net_play_backhand" + extra;
        public const string Net_Smash_Forehand = "net_smash_forehand" + extra;
        public const string Net_Smash_Backhand = "net_smash_backhand" + extra;
        public const string BendSave_Forehand = "bendsave_forehand" + extra;
        public const string BendSave_Backhand = "bendsave_backhand" + extra;
        public const string BendSave_Middle = "bendsave_middle" + extra;
        public const string BendSaveHigh_Forehand = "bendsave_high_forehand" + extra;
        public const string BendSaveHigh_Backhand = "bendsave_high_backhand" + extra;
        public const string BendSaveHigh_Middle = "bendsave_high_middle" + extra;
        public const string FailSave01_Forehand = "failsave_01_forehand" + added;
        public const string FailSave01_Backhand = "failsave_01_backhand" + added;
        public const string FailSave01_Middle = "failsave_01_middle" + added;
        public const string FailSave02_Forehand = "failsave_02_forehand" + added;
        public const string FailSave02_Backhand = "failsave_02_backhand" + added;
        public const string NormalShot_Forehand = "normal_shot_forehand" + extra;
        public const string NormalShot_Backhand = "normal_shot_backhand" + extra;
        public const string FlappingSave_Forehand = "flappingsave_forehand";
        public const string FlappingSave_Backhand = "flappingsave_backhand";
        public const string FlappingSave_Forehand_Extra = "flappingsave_forehand_extra";
        public const string FlappingSave_Backhand_Extra = "flappingsave_backhand_extra";
        public const string Jump_DropShot = "jump_dropshot_extra";
        public const string Jump_Smash = "jump_smash_extra";

        // serve
        public const string Serve_High = "serve_high";
        public const string Serve_Low = "serve_low";
        public const string Serve_Idle = "serve_idle";

        // counters
        public const string Counter_Back_01 = "counter_back_01";
        public const string Counter_Back_02 = "counter_back_02";
        public const string Counter_Back_03 = "counter_back_03";
        public const string Counter_Front_01 = "counter_front_01";
        public const string Counter_Front_02 = "counter_front_02";
        public const string Counter_Backhand_01 = "counter_backhand_01";
        public const string Counter_Backhand_02 = "counter_backhand_02";
        public const string Counter_Backhand_03 = "counter_backhand_03";
        public const string Counter_Forehand_01 = "counter_forehand_01";
        public const string Counter_Forehand_02 = "counter_forehand_02";
        public const string Counter_Forehand_03 = "counter_forehand_03";

        // point and match
        public const string PointLose_01 = "point_lose_01";
        public const string PointLose_02 = "point_lose_02";
        public const string PointWin_01 = "point_win_01";
        public const string PointWin_02 = "point_win_02";
        public const string PointWin_03 = "point_win_03";
        public const string MatchWin_LeeShongWai = "leeshongwai_match_win";
        public const string MatchWin_LinDon = "lindon_match_win";
        public const string MatchWin_Others_01 = "other_match_win_01";
        public const string MatchWin_Others_02 = "other_match_win_02";
        public const string MatchWin_Others_03 = "other_match_win_03";
        public const string MatchWin_Others_04 = "other_match_win_04";
        public const string MatchWin_Others_05 = "other_match_win_05";
        public const string MatchWin_Others_06 = "other_match_win_06";
        public const string MatchLose_01 = "match_lose_01";
        public const string MatchLose_02 = "match_lose_02";
        public const string MatchLose_03 = "match_lose_03";
        public const string MatchLose_04 = "match_lose_04";
        public const string GameLose_01 = "game_lose_01";
        public const string GameLose_02 = "game_lose_02";
        public const string GameWin_01 = "game_win_01";
        public const string GameWin_02 = "game_win_02";
        public const string GameWin_03 = "game_win_03";
        public const string GameWin_04 = "game_win_04";

        // other
        public const string Rest_01 = "rest_01";
        public const string Rest_02 = "rest_02";
        public const string GetAward_BWF = "get_award_bwf";
        public const string GetAward_Olympic = "get_award_olympic";
        public const string GetAward_Thomas = "get_award_thomas";
        public const string Walk_In = "walk_in";
        public const string Stretching = "stretching";
        public const string Stretching_01 = "stretching_01";
        public const string Stretching_02 = "stretching_02";
        public const string Shop_Idle = "shop_idle";
        public const string Shop_Idle_Pose = "shop_idle_pose";

        // injury
        public const string Injury_01 = "general_injury_01";
        public const string Injury_02 = "general_injury_02";
        public const string Injury_Recover = "general_injury_cure";

        // elif
        public const string Backhand_Mid = "backhand_mid";
        public const string Backhand_High = "backhand_high";
        public const string Backhand_Low = "backhand_low";
        public const string Overhead_Back_Clear_04 = "overhead_back_clear04";
        public const string Overhead_Back_Clear_03 = "overhead_back_clear03";
        public const string Overhead_Back_Clear_02 = "overhead_back_clear02";
        public const string Overhead_Back_Smash_03 = "overhead_back_smash03";
        public const string Overhead_Back_Smash_02 = "overhead_back_smash02";
        public const string BendSave_Front_Lowhit_Normal = "bendsave_front_lowhit_normal";
        public const string BendSave_Front_Midhit_Normal = "bendsave_front_midhit_normal";
        public const string Side_Right_Lowhit_Normal = "side_right_lowhit_normal";

        // footwalk
        public const string Footwalk_Skip_FrontRight45_Cycle = "footwalk_skip_frontright45_cycle";
        public const string Footwalk_Skip_FrontLeft45_Cycle = "footwalk_skip_frontleft45_cycle";
        public const string Footwalk_Skip_BackLeft45_Cycle = "footwalk_skip_backleft45_cycle";
        public const string Footwalk_Skip_BackRight45_Cycle = "footwalk_skip_backright45_cycle";
        public const string Footwalk_Run_Front_Cycle = "footwalk_run_front_cycle";
        public const string Footwalk_Run_RightBack_Cycle = "footwalk_run_rightback_cycle";
        public const string Footwalk_Skip_Front_Cycle = "footwalk_skip_front_cycle";
        public const string Footwalk_Skip_RightBack_Cycle = "footwalk_skip_rightback_cycle";
        public const string Footwalk_Run_LeftBack_Cycle = "footwalk_run_leftback_cycle";
        public const string Footwalk_Skip_LeftBack_Cycle = "footwalk_skip_leftback_cycle";
        public const string Footwalk_Run_FrontRight45_Cycle = "footwalk_run_frontright45_cycle";
        public const string Footwalk_Run_FrontLeft45_Cycle = "footwalk_run_frontleft45_cycle";
        public const string Footwalk_Run_BackLeft45_Cycle = "footwalk_run_backleft45_cycle";
        public const string Footwalk_Run_BackRight45_Cycle = "footwalk_run_backright45_cycle";
        public const string Footwalk_Run_Left90_Cycle = "footwalk_run_left90_cycle";
        public const string Footwalk_Run_Right90_Cycle = "footwalk_run_right90_cycle";
        public const string Footwalk_Skip_Right90_Cycle = "footwalk_skip_right90_cycle";
        public const string Footwalk_Skip_Left90_Cycle = "footwalk_skip_left90_cycle";
    
        // elif
        public const string Overhead_BackLeft45_Clear_2Step = "overhead_backleft45_clear_2step";
        public const string Overhead_BackLeft45_Clear_1Step = "overhead_backleft45_clear_1step";
        public const string Overhead_BackLeft45_Clear = "overhead_backleft45_clear";
        public const string Overhead_BackRight45_Clear_2Step = "overhead_backright45_clear_2step";
        public const string Overhead_BackRight45_Clear_1Step = "overhead_backright45_clear_1step";
        public const string Overhead_BackRight45_Clear = "overhead_backright45_clear";
        public const string Overhead_BackLeft30_Clear_2Step = "overhead_backleft30_clear_2step";
        public const string Overhead_BackLeft60_Clear_2Step = "overhead_backleft60_clear_2step";
        public const string Overhead_BackRight30_Clear_2Step = "overhead_backright30_clear_2step";
        public const string Overhead_BackRight60_Clear_2Step = "overhead_backright60_clear_2step";
        public const string Overhead_Right90_Clear_2Step = "overhead_right90_clear_2step";
        public const string Overhead_Right90_Clear_1Step = "overhead_right90_clear_1step";
        public const string Overhead_Right90_Clear = "overhead_right90_clear";
        public const string Overhead_Left90_Clear_2Step = "overhead_left90_clear_2step";
        public const string Overhead_Left90_Clear_1Step = "overhead_left90_clear_1step";
        public const string Overhead_Left90_Clear = "overhead_left90_clear";
        
        // elif net smash
        public const string Net_Smash_Forehand_FrontLeft45 = "net_smash_forehand_frontleft45";
        public const string Net_Smash_Forehand_FrontRight45 = "net_smash_forehand_frontright45";
        public const string Net_Smash_Forehand_Front_1Step = "net_smash_forehand_front_1step";
        public const string Net_Smash_Forehand_FrontRight45_1Step = "net_smash_forehand_frontright45_1step";
        public const string Net_Smash_Forehand_FrontLeft45_1Step = "net_smash_forehand_frontleft45_1step";
        public const string Net_Smash_Forehand_Front_2Steps = "net_smash_forehand_front_2steps";
        public const string Net_Smash_Forehand_FrontLeft45_2Steps = "net_smash_forehand_frontleft45_2steps";
        public const string Net_Smash_Forehand_FrontLeft60_2Steps = "net_smash_forehand_frontleft60_2steps";
        public const string Net_Smash_Forehand_FrontLeft30_2Steps = "net_smash_forehand_frontleft30_2steps";
        public const string Net_Smash_Forehand_FrontRight45_2Steps = "net_smash_forehand_frontright45_2steps";
        public const string Net_Smash_Forehand_FrontRight30_2Steps = "net_smash_forehand_frontright30_2steps";
        public const string Net_Smash_Forehand_FrontRight60_2Steps = "net_smash_forehand_frontright60_2steps";

        // tricks
        public const string Bendsave_Backhand_Trick = "bendsave_backhand_trick";
        public const string Bendsave_Forehand_Trick = "bendsave_forehand_trick";
        public const string Defend_I_Trick = "defend_I_trick";
        public const string Defend_II_Trick = "defend_II_trick";
        public const string Dropshot_Trick = "dropshot_trick";
        public const string Fastsmash = "fastsmash";

        // win_lose_moves
        public const string New_Win_Moves = "new_win_moves";
        public const string New_Lose_Moves = "new_lose_moves";
        public const string Taurek_Unique_Win_Moves = "taurek_game_winning_moves";
        public const string Santos_Unique_Win_Moves = "santos_game_winning_moves";
        public const string Kash_Unique_Win_Moves = "kash_game_winning_moves";
        public const string HuYen_Unique_Win_Moves = "huyen_game_winning_moves";
        public const string Takeshi_Unique_Win_Moves = "takeshi_game_winning_moves";
        public const string ChangLoong_Unique_Win_Moves = "chang_loong_game_winning_moves";
        public const string LinDon_Unique_Win_Moves = "lindon_game_winning_moves";
        public const string LeeShongWai_Unique_Win_Moves = "leeshongwai_game_winning_moves";
        public const string Mars_Unique_Win_Moves = "mars_game_winning_moves";
        public const string JongKen_Unique_Win_Moves = "jongken_game_winning_moves";
        public const string Jorkenfen_Unique_Win_Moves = "jorkenfen_game_winning_moves";
        public const string MingYuen_Unique_Win_Moves = "mingyuen_game_winning_moves";
        public const string Poonsat_Unique_Win_Moves = "poonsat_game_winning_moves";
        public const string Terrence_Unique_Win_Moves = "terrence_game_winning_moves";
        public const string RajifYusof_Unique_Win_Moves = "rajifyusof_game_winning_moves";
        public const string PeteGater_Unique_Win_Moves = "petegater_game_winning_moves";
        public const string Pirate_Unique_Win_Moves = "pirate_game_winning_moves";
        public const string Superhero_Unique_Win_Moves = "superhero_game_winning_moves";
        public const string Pharaoh_Unique_Win_Moves = "pharaoh_game_winning_moves";
        public const string Astronaut_Unique_Win_Moves = "astronaut_game_winning_moves";
        public const string Robot_Unique_Win_Moves = "robot_game_winning_moves";
        public const string Skeleton_Unique_Win_Moves = "skeleton_game_winning_moves";
        public const string Ninja_Unique_Win_Moves = "ninja_game_winning_moves";
        public const string Cowboy_Unique_Win_Moves = "cowboy_game_winning_moves";
        public const string YuenYi_Unique_Win_Moves = "yuenyi_game_winning_moves";
        public const string PanJinBin_Unique_Win_Moves = "panjinbin_game_winning_moves";
        public const string MuidSudiman_Unique_Win_Moves = "muidsudiman_game_winning_moves";
        public const string Ramlee_Unique_Win_Moves = "ramlee_game_winning_moves";
        public const string FanKingKee_Unique_Win_Moves = "fankingkee_game_winning_moves";
        public const string MichaelForest_Unique_Win_Moves = "michaelforest_game_winning_moves";
        public const string WanCheeHui_Unique_Win_Moves = "wancheehui_game_winning_moves";
        public const string OngEweHock_Unique_Win_Moves = "ongewehock_game_winning_moves";
    }

    /// <summary>
    /// GetAwardAnimationClipName indexes an array by the integer value of this enum, so the order
    /// of these members must match the order of that array.
    /// </summary>
    public enum AwardAnimationType
    {
        BWF,
        Olympic,
        Thomas
    }

    /// <summary>
    /// Hand-written coroutine that turns a transform's yaw to a target at a fixed rate along the
    /// shorter arc. Unity advances it once per frame through MoveNext. Stop makes the next MoveNext
    /// return false, which is how RotateTo cancels an earlier turn.
    /// </summary>
    private class RotationCoroutine : IEnumerator
    {
        private Transform targetTransform;
        private float targetEulerAngleY;
        private float speed;
        private float deltaAngle;
        private float t;
        private float rotationDirection;
        private Vector3 rotationIncrement;
        private bool isRunning = true;

        public RotationCoroutine(Transform targetTransform, float targetEulerAngleY, float speed)
        {
            this.targetTransform = targetTransform;
            this.targetEulerAngleY = targetEulerAngleY;
            this.speed = speed;
            // Mathf.DeltaAngle gives the signed shortest difference in the range -180 to 180.
            // Example: from yaw 350 to a target of 10 it gives +20, so the turn goes 20 degrees
            // forward instead of 340 degrees back.
            this.deltaAngle = Mathf.DeltaAngle(targetTransform.eulerAngles.y, targetEulerAngleY);
            this.t = 0.0f;
            // The speed argument is scaled by ten, so the speed of 200 used by RotateTo turns 2000
            // degrees per second. At 60 frames per second that is about 33 degrees per frame.
            this.rotationIncrement = new Vector3(0, speed, 0) * 10;
            this.rotationDirection = 1;

            if (deltaAngle < 0)
            {
                this.rotationDirection = -1;
            }

            deltaAngle = Mathf.Abs(deltaAngle);
        }

        /// <summary>
        /// Each frame it adds one signed step to the yaw and adds the step's size to t. It ends
        /// once t reaches the absolute delta. A zero delta ends on the first call without touching
        /// the transform.
        /// </summary>
        public bool MoveNext()
        {
            if (isRunning)
            {
                if (t < deltaAngle)
                {
                    targetTransform.eulerAngles += rotationDirection * rotationIncrement * Time.deltaTime;
                    t += (rotationIncrement * Time.deltaTime).y;

                    if (t > deltaAngle)
                    {
                        // An overshoot snaps to the exact target yaw and also zeroes pitch and
                        // roll. In the 350 to 10 example the first 33-degree step passes 20 and
                        // lands exactly on 10.
                        targetTransform.eulerAngles = new UnityEngine.Vector3(0, targetEulerAngleY, 0);
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public void Reset()
        {
            // do nothing
        }

        /// <summary>
        /// Returning null makes Unity wait one frame between MoveNext calls, so the turn runs at
        /// the frame rate.
        /// </summary>
        public object Current
        {
            get { return null; }
        }

        /// <summary>
        /// This only flags the coroutine. It stops on its next MoveNext, and the yaw already
        /// applied stays where it is.
        /// </summary>
        public void Stop()
        {
            isRunning = false;
        }
    }

    /// <summary>
    /// Orbits the target around a point and axis at angle degrees per second until Stop is called.
    /// It has no end condition of its own, so MoveNext keeps returning true until then.
    /// </summary>
    public class RotateAroundCoroutine : IEnumerator
    {
        private Transform targetTransform;
        private Vector3 point;
        private Vector3 axis;
        private float angle;
        private bool isRunning = true;

        public RotateAroundCoroutine(Transform target, Vector3 point, Vector3 axis, float angle)
        {
            this.targetTransform = target;
            this.point = point;
            this.axis = axis;
            this.angle = angle;
        }

        public bool MoveNext()
        {
            if (isRunning)
            {
                // Multiplying by Time.deltaTime makes angle a rate per second instead of a step
                // per frame.
                targetTransform.RotateAround(point, axis, angle * Time.deltaTime);
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Reset()
        {
            // do nothing
        }

        public object Current
        {
            get { return null; }
        }

        public void Stop()
        {
            isRunning = false;
        }
    }

    // Animation status

    public enum State
    {
        Idle,
        Serve_Idle,
        Receive_Idle,
        Move_Ant,
        Move_Cycle,
        Move_Land,
        Hit,
        Cinematic,
        Others
    }

    /// <summary>
    /// Chooses what Idle plays: Normal picks a random idle pose, Serving uses the serve idle and
    /// Receiving uses the catch idle 03 loop. Callers set CurrentIdleState before Idle runs.
    /// </summary>
    public enum IdleState
    {
        Normal,
        Serving,
        Receiving
    }

    /// <summary>
    /// Raised with the new clip name by PlayAnimation, CrossFadeAnimation and BlendAnimation, and
    /// with an empty string by StopAnimation. It is not raised when canInterrupt blocks a play.
    /// </summary>
    public System.Action<string> OnAnimationChanged;
    public IdleState CurrentIdleState { get; set; }
    public State CurrentAnimationState { get; set; }

    public Animation HeadAnimation
    {
        get { return headAnimation; }
    }

    public Animation BodyAnimation
    {
        get { return bodyAnimation; }
    }

    // MonoBehaviour

    void Awake()
    {
        // Caches sibling components. Start, the movement callbacks and the clip-choice code use
        // movementScript, characterStatus and animationAdjust without null checks, except for the
        // movementScript subscription in Start.
        this.movementScript = GetComponent<TargetedMovement>();
        this.thisTransform = transform;
        this.thisGameObject = gameObject;
        this.characterStatus = GetComponent<CharacterStatus>();
        this.stamina = GetComponent<Stamina>();
		this.animationAdjust = GetComponent<AnimationAdjust>();
        // Taken in Awake, before any RotateTo call, so it is the spawn facing. For the AI side
        // this differs from the player side, and the AI branches in the angle code flip vectors to
        // match.
        this.defaultEulerAngles = thisTransform.eulerAngles;
    }

    void Start()
    {
        CurrentIdleState = IdleState.Normal;
        CurrentAnimationState = State.Idle;

        // Movement events drive footwork: starting picks a cycle clip from the direction and
        // distance, and stopping turns back to the default facing and fades to idle.
        if (movementScript)
        {
            movementScript.OnStartMoving += StartMoving;
            movementScript.OnStopMoving += StopMoving;
        }
    }

    void Update()
    {
    }

    // Public Function

    public void Initialize(Animation headAnimation, Animation bodyAnimation, LookAtTarget lookAtTargetScript)
    {
        // The head rig is optional; every head use is null-checked. The body rig is checked here
        // but indexed without checks by most later methods, so calls that touch bodyAnimation need
        // a non-null body.
        this.headAnimation = headAnimation;
        this.bodyAnimation = bodyAnimation;
        this.lookAtTargetScript = lookAtTargetScript;
        this.copyPositionScript = GetComponent<CopyPosition>();
        this.copyRotationScript = GetComponent<CopyRotation>();

		// Adjust animation (Assign character's data to Clip Data)
		if (bodyAnimation)
		{
			// AnimationAdjust builds its per-clip data from the body rig first. That data supplies
			// clipSpeed, normalizedHitTime, lookAtBall and ballPositionOffset to the rest of this
			// class.
			this.animationAdjust.Initialize(bodyAnimation);
		}

        // Adjust animation speed
        if (headAnimation)
        {
			// Clip speeds are adjusted on both rigs so head and body clips with the same name play
			// in step.
			this.animationAdjust.AdjustClipSpeed(headAnimation);
        }
        if (bodyAnimation)
        {
			this.animationAdjust.AdjustClipSpeed(bodyAnimation);
        }

        isAnimationInitialized = true;
    }

    public float GetHitBallTime(string clipName, float speed = 0.0f)
    {
        // A speed of zero means use the clip's current speed on the body rig.
        // CheckCharacterCanReachInTime instead passes maxAnimationSpeed.
        if (speed == 0.0f)
        {
            speed = bodyAnimation[clipName].speed;
        }

		// Seconds from clip start to the contact frame. Example: a 1.2 s clip with
		// normalizedHitTime 0.5 played at speed 2 gives 1.2 × 0.5 / 2 = 0.3 s.
		return bodyAnimation[clipName].length * animationAdjust.GetClipData(clipName).normalizedHitTime / speed;
	}

	public float GetHitBallNormalizedTime(string clipName)
	{
		// Returned as a fraction of the clip. The hit and serve coroutines wait until the body
		// clip's normalizedTime reaches it before they release canInterrupt.
		return animationAdjust.GetClipData(clipName).normalizedHitTime;
	}

	public float GetClipLength(string clipName)
	{
		return bodyAnimation[clipName].length;
	}

    /// <summary>
    /// Picks a footwork cycle from one of eight 45-degree sectors around the direction to the move
    /// target, and picks run or skip by distance. The angle comes from Atan2(x, z), so 0 is +z and
    /// positive angles turn toward +x.
    /// </summary>
    private string GetFootworkAnimationClipName()
    {
        // Footwork animation
        var targetPosition = movementScript.TargetPosition;
        var currentPosition = thisTransform.position;
        var dirToTarget = targetPosition - currentPosition;
        var distanceToTarget = dirToTarget.magnitude;
        var skipDistance = 2.5f;
        var characterForward = thisTransform.TransformDirection(Vector3.forward);

        // The AI character faces the other way. Negating the direction keeps front, right and left
        // in the same sense for both sides.
        if (characterStatus.characterType == CharacterStatus.CharacterType.AI)
        {
            // AI face forward direction (determined as backward)
            characterForward = -characterForward;
            dirToTarget = -dirToTarget;
        }

        var currentAngle = Mathf.Atan2(characterForward.x, characterForward.z) * Mathf.Rad2Deg;
        // The sector comes from the world-space angle of the direction to the target, after the AI
        // flip.
        var targetAngle = Mathf.Atan2(dirToTarget.x, dirToTarget.z) * Mathf.Rad2Deg;
        var clipName = Clips.Footwalk_Run_Front_Cycle;

        // Example: a target offset of (1, 0, 1) gives an angle of 45 and a distance of about 1.41.
        // That falls in the 23 to 68 band and is under 2.5, so Footwalk_Skip_FrontRight45_Cycle is
        // chosen. A zero offset gives angle 0 and distance 0, so it picks Skip_Front.
        if (targetAngle < 23.0f && targetAngle > -23.0f)
        {
            // Front
            if (distanceToTarget > skipDistance)
                clipName = Clips.Footwalk_Run_Front_Cycle;
            else
                clipName = Clips.Footwalk_Skip_Front_Cycle;

        }
        else if (targetAngle < 68.0f && targetAngle > 23.0f)
        {
            if (distanceToTarget > skipDistance)
                clipName = Clips.Footwalk_Run_FrontRight45_Cycle;
            else
                clipName = Clips.Footwalk_Skip_FrontRight45_Cycle;

        }
        else if (targetAngle < 112.0f && targetAngle > 68.0f)
        {
            if (distanceToTarget > skipDistance)
                clipName = Clips.Footwalk_Run_Right90_Cycle;
            else
                clipName = Clips.Footwalk_Skip_Right90_Cycle;

        }
        else if (targetAngle < 157.0f && targetAngle > 112.0f)
        {
            if (distanceToTarget > skipDistance)
                clipName = Clips.Footwalk_Run_BackRight45_Cycle;
            else
                clipName = Clips.Footwalk_Skip_BackRight45_Cycle;

        }
        else if (targetAngle < -23.0f && targetAngle > -68.0f)
        {
            if (distanceToTarget > skipDistance)
                clipName = Clips.Footwalk_Run_FrontLeft45_Cycle;
            else
                clipName = Clips.Footwalk_Skip_FrontLeft45_Cycle;

        }
        else if (targetAngle < -68.0f && targetAngle > -112.0f)
        {
            if (distanceToTarget > skipDistance)
                clipName = Clips.Footwalk_Run_Left90_Cycle;
            else
                clipName = Clips.Footwalk_Skip_Left90_Cycle;

        }
        else if (targetAngle < -112.0f && targetAngle > -157.0f)
        {
            if (distanceToTarget > skipDistance)
                clipName = Clips.Footwalk_Run_BackLeft45_Cycle;
            else
                clipName = Clips.Footwalk_Skip_BackLeft45_Cycle;

        }
        else if (targetAngle > 0.0f)
        {
            // Angles beyond ±157 are the back sector, split by sign into a right-back or left-back
            // cycle.
            if (distanceToTarget > skipDistance)
                clipName = Clips.Footwalk_Run_RightBack_Cycle;
            else
                clipName = Clips.Footwalk_Skip_RightBack_Cycle;
        }
        else
        {
            if (distanceToTarget > skipDistance)
                clipName = Clips.Footwalk_Run_LeftBack_Cycle;
            else
                clipName = Clips.Footwalk_Skip_LeftBack_Cycle;
        }

        return clipName;
    }

    private void StartMoving()
    {
        // The clip's playback speed is a quarter of the movement speed, so a movement speed of 6
        // plays the cycle at 1.5 before the clip's own clipSpeed factor is applied.
        float maxMoveSpeed = movementScript.GetMovementSpeed();
        float speedBasedOn4Seconds = maxMoveSpeed / 4.0f;
        var footworkCycle = GetFootworkAnimationClipName();

        StartFootworkCycle(footworkCycle, speedBasedOn4Seconds);
    }

    private void StopMoving()
    {
        // The turn back to the default facing runs as its own coroutine, so the idle cross-fade
        // starts while the character is still turning.
        ResetRotation();
        Idle(0.1f);
    }

    private void StartFootworkCycle(string clipName, float animationSpeed)
    {
        CurrentAnimationState = State.Move_Cycle;
        // Speed is multiplied by the clip's clipSpeed from AnimationAdjust. CrossFadeBySpeed
        // restores the clip's earlier speed after its wait ends.
        StartCoroutine(CrossFadeBySpeed(clipName, 0.2f, animationSpeed * animationAdjust.GetClipData(clipName).clipSpeed));
    }

    /// <summary>
    /// Shuffle-based variant of StartMoving. It picks one of eight shuffle clips by the target
    /// angle and also turns the body, unlike StartMoving, which only picks a clip.
    /// </summary>
    private void StartMoving_Old()
	{
		// Footwork animation
		var targetPosition = movementScript.TargetPosition;
		var currentPosition = thisTransform.position;
		var dirToTarget = targetPosition - currentPosition;
		var characterForward = thisTransform.TransformDirection(Vector3.forward);

		if (characterStatus.characterType == CharacterStatus.CharacterType.AI)
		{
			// AI face forward direction (determined as backward)
			characterForward = -characterForward;
			dirToTarget = -dirToTarget;
		}

		var currentAngle = Mathf.Atan2(characterForward.x, characterForward.z) * Mathf.Rad2Deg;
		var targetAngle = Mathf.Atan2(dirToTarget.x, dirToTarget.z) * Mathf.Rad2Deg;
		float rotationAngle;
		var clipName = string.Empty;
        var maxMoveSpeed = movementScript.GetMovementSpeed();
        var speedBasedOn4Seconds = maxMoveSpeed / 4.0f;

		// By default the body turns by the full difference between the target and facing angles.
		// The branches below override or offset this.
		rotationAngle = targetAngle - currentAngle;

		// Front right
		if (targetAngle > 15f && targetAngle < 75f)
		{
			clipName = Clips.Shuffle_Front_Right;
			// Diagonal shuffles do not face the target: the turn amount is set to return to the
			// default yaw, and the clip supplies the diagonal motion.
			rotationAngle = defaultEulerAngles.y - thisTransform.eulerAngles.y;
		}
		// Back right
		else if (targetAngle > 105f && targetAngle < 165f)
		{
			clipName = Clips.Shuffle_Back_Right;
			rotationAngle = defaultEulerAngles.y - thisTransform.eulerAngles.y;
		}
		// Front left
		else if (targetAngle > -75f && targetAngle < -15f)
		{
			clipName = Clips.Shuffle_Front_Left;
			rotationAngle = defaultEulerAngles.y - thisTransform.eulerAngles.y;
		}
		// Back left
		else if (targetAngle > -165f && targetAngle < -105f)
		{
			clipName = Clips.Shuffle_Back_Left;
			rotationAngle = defaultEulerAngles.y - thisTransform.eulerAngles.y;
		}
		// Forward
		else if (targetAngle > -15f && targetAngle < 15f)
		{
			clipName = Clips.Shuffle_Front;
		}
		// Left
		else if (targetAngle >= -105f && targetAngle <= -75f)
		{
			// For sideways shuffles the body turns 90 degrees short of the target so the side step
			// carries it there, and AdjustMoveSpeed eases movement speed over the clip's cycle.
			rotationAngle += 90f;
			clipName = Clips.Shuffle_Left;
			StartCoroutine(AdjustMoveSpeed(Clips.Shuffle_Left));
		}
		// Right
		else if (targetAngle >= 75f && targetAngle <= 105f)
		{
			rotationAngle -= 90f;
			clipName = Clips.Shuffle_Right;
			StartCoroutine(AdjustMoveSpeed(Clips.Shuffle_Right));
		}
		// Backward
		else
		{
			// For a backward shuffle the turn is reduced by 180 degrees so the character keeps its
			// back to the target. Example: a difference of -170 becomes +10.
			if (rotationAngle < 0f)
				rotationAngle += 180f;
			else
				rotationAngle -= 180f;
			clipName = Clips.Shuffle_Back;
		}

		// The turn runs through RotateTo at the same time as the cross-fade.
		RotateTo(thisTransform.eulerAngles.y + rotationAngle);
		StartCoroutine(CrossFadeBySpeed(clipName, 0.1f, speedBasedOn4Seconds));
	}

	private void StopMoving_Old()
	{
		ResetRotation();
		Idle(0.1f);
	}

    /// <summary>
    /// Turns so the character's forward points at target. For the AI, both vectors are negated, so
    /// the back of the model ends up facing the target.
    /// </summary>
    public void RotateTowards(Vector3 target)
    {
        var direction = target - thisTransform.position;
        var characterForward = thisTransform.TransformDirection(Vector3.forward);

        if (characterStatus.characterType == CharacterStatus.CharacterType.AI)
        {
            // AI face forward direction (determined as backward)
            characterForward = -characterForward;
            direction = -direction;
        }

        var currentAngle = MyMath.AngleFromDirection(characterForward);
        var targetAngle = MyMath.AngleFromDirection(direction);

        // RotateTo adds this difference to the current yaw, and RotationCoroutine then takes the
        // shorter arc to that result.
        var rotationAngle = targetAngle - currentAngle;

        RotateTo(thisTransform.eulerAngles.y + rotationAngle);
    }

	public void ResetRotation()
	{
		// Non-blocking. Use WaitForResetRotation when the caller must know that the turn has
		// finished.
		RotateTo(defaultEulerAngles.y);
	}

	/// <summary>
	/// The one active turn. Each new request stops the previous one, so two turns never fight over
	/// the transform's yaw.
	/// </summary>
	private RotationCoroutine rotationCoroutine;

    /// <summary>
    /// Same as ResetRotation, but it yields until the turn completes, or until a later RotateTo
    /// stops it.
    /// </summary>
    public IEnumerator WaitForResetRotation()
    {
        if (rotationCoroutine != null)
        {
            rotationCoroutine.Stop();
        }

        rotationCoroutine = new RotationCoroutine(thisTransform, defaultEulerAngles.y, 200);
        yield return StartCoroutine(rotationCoroutine);
    }

	private void RotateTo(float targetEulerAngleY)
	{
        if (rotationCoroutine != null)
        {
            rotationCoroutine.Stop();
        }

        rotationCoroutine = new RotationCoroutine(thisTransform, targetEulerAngleY, 200);
        StartCoroutine(rotationCoroutine);
	}

	/// <summary>
	/// Scales TargetedMovement's speed multiplier along the shuffle's cycle for as long as the clip
	/// plays, then sets it back to 1.
	/// </summary>
	private IEnumerator AdjustMoveSpeed(string clipName)
	{
		// The one-frame delay lets the cross-fade started by the caller take effect, so
		// IsAnimationPlaying is true when the loop first checks it.
		yield return null;

		while (IsAnimationPlaying(clipName))
		{
			// normalizedTime keeps growing on a looping clip. The easing reduces it modulo 1, so
			// each cycle repeats the same speed profile.
			movementScript.AnimationMoveSpeedMultiplier = ShuffleEasing(0.05f, 1.5f, bodyAnimation[clipName].normalizedTime);
			yield return null;
		}

		movementScript.AnimationMoveSpeedMultiplier = 1f;
	}

    // Easing for shuffle_backward_cycle and shuffle_left
    private float ShuffleEasing(float start, float end, float t)
    {
        // Mathf.Lerp clamps its fraction to 0..1, so the eased value saturates at both ends. With
        // Fx3 the multiplier is 0.05 for t below about 0.095 and above about 0.905, and 1.5 from
        // about 0.353 to 0.647.
        return Mathf.Lerp(start, end, Fx3(t));
    }

    // NOTE: Old Version 3 (Not use, sine but shift 0.125f forward)
    private float Fx1(float x)
    {
        // Sine shifted by -0.125 of a half period: t = 0 gives about -0.38, and t = 0.5 gives
        // (0.625 - 0.125)π = π/2, so the result is 1.
        var t = x % 1.0f;

        return Mathf.Sin(((t * 1.25f) - 0.125f) * Mathf.PI);
    }

    // NOTE: Old Version 4 (negative parabolic)
    private float Fx2(float x)
    {
        var t = x % 1.0f;

        // Parabola that is zero at both ends of the cycle and peaks at 1.5 when t = 0.5.
        return (-6 * Mathf.Pow(t, 2)) + (6 * t);
    }

    // NOTE: Current Version (negative parabolic shift 0.1f backward (too sharp, slow first half))
    private float Fx3(float x)
    {
        var t = x % 1.0f;

        // Parabola lowered by 0.6: t = 0 gives -0.6 and t = 0.5 gives -1.75 + 3.5 - 0.6 = 1.15.
        // Only the part between 0 and 1 survives the clamp in ShuffleEasing.
        return (-7.0f * Mathf.Pow(t, 2)) + (7.0f * t) - 0.6f;
    }

    public void PlayClip(string clipName)
	{
		// Forced play, so it works even while a coroutine has cleared canInterrupt.
		PlayAnimation(clipName, true);
	}

	/// <summary>
	/// Yields until the body clip reaches ratio of its length, stops playing, or is skipped by a
	/// tap when canSkipAnimation is set. An empty name returns at once. Any other name must be
	/// loaded on the body rig, because the indexer gives null for a missing clip.
	/// </summary>
	private IEnumerator WaitForAnimation(string clipName, float ratio = 1.0f, bool canSkipAnimation = false)
	{
        if (clipName != string.Empty)
        {
			// The AnimationState is held for the whole wait, so normalizedTime is read from the
			// same state each frame.
			var bodyAnimationClip = bodyAnimation[clipName];

            // Not wait for loop or ping_pong
			if (bodyAnimationClip.wrapMode == WrapMode.Loop || bodyAnimationClip.wrapMode == WrapMode.PingPong)
			{
                yield break;
			}

			// Cleared before the watcher starts, so a skip left over from an earlier wait does not
			// end this one at once.
			skipAnimation = false;

			if (canSkipAnimation)
            {
                StartCoroutine(WaitForSkipAnimation());
            }

			// A one-frame delay so a Play or CrossFade issued in the same frame is reported by
			// IsPlaying.
			yield return null;

			// Subtracting float.Epsilon lets a ratio of exactly 1 end on the last frame. Example:
			// a ratio of 0.9 ends once normalizedTime reaches 0.9.
			while (skipAnimation == false && IsAnimationPlaying(clipName) && (bodyAnimationClip.normalizedTime < (ratio - float.Epsilon)))
            {
                yield return null;
            }

            if (canSkipAnimation)
            {
                // Clearing this flag makes the skip watcher leave its loop on its next frame. On
                // the way out the watcher sets skipAnimation, which the next skippable wait
                // resets.
                isWaitingForAnimation = false;
            }
        }
	}

    // *** Note: Use this for sure, since this function and it coroutine work well together, when animation end or user skip animation, it will play Idle
	private IEnumerator WaitForAnimationThenPlayIdle(string clipName)
	{
		// The whole remaining clip is awaited before Idle. Idle is only forced in the Serving and
		// Receiving states; in Normal state it goes through PlayIdle and is ignored while
		// canInterrupt is false.
		yield return StartCoroutine(WaitForAnimation(clipName));
		Idle(0.1f);
	}

    /// <summary>
    /// Polls once per frame for a primary mouse button press. It ends on a press or when
    /// WaitForAnimation clears isWaitingForAnimation, and either way it sets skipAnimation.
    /// </summary>
    private IEnumerator WaitForSkipAnimation()
    {
        isWaitingForAnimation = true;

        while (isWaitingForAnimation)
        {
            // On a press the loop breaks in the same frame, so WaitForAnimation sees the skip on
            // its next check.
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            else
            {
                yield return null;
            }
        }

        skipAnimation = true;
    }

	/// <summary>
	/// Starts a clip at once on both rigs, unless canInterrupt is false and the call is not forced.
	/// An empty name is ignored before any state changes.
	/// </summary>
	private void PlayAnimation(string animationName, bool forceInterrupt = false)
	{
		if (animationName == string.Empty)
		{
			return; // Do Nothing
		}

		if (canInterrupt || forceInterrupt)
		{
			// The clip's lookAtBall flag decides who drives the head: when it is set, the head rig
			// holds Idle_01 and LookAtTarget aims it at the ball instead of playing the clip.
			var lookAtBall = animationAdjust.GetClipData(animationName).lookAtBall;

			if (headAnimation)
			{
				if (lookAtBall == false)
				{
					headAnimation.Play(animationName);
				}
				else
				{
					headAnimation.Play(Clips.Idle_01);
				}
			}
			if (bodyAnimation)
			{
				bodyAnimation.Play(animationName);
			}
			if (lookAtTargetScript)
			{
				lookAtTargetScript.EnableLooking = lookAtBall;
			}

			// The clip name and the event are updated only when a play actually happened, so a
			// blocked call leaves both unchanged.
			currentAnimationName = animationName;
            if (OnAnimationChanged != null)
            {
                OnAnimationChanged(animationName);
            }
		}
	}

	/// <summary>
	/// Stops both rigs, clears the current clip name, turns off ball tracking and raises
	/// OnAnimationChanged with an empty string.
	/// </summary>
	private void StopAnimation()
	{
		if (headAnimation)
		{
			headAnimation.Stop();
		}
		if (bodyAnimation)
		{
			bodyAnimation.Stop();
		}

		currentAnimationName = string.Empty;
		
		if (lookAtTargetScript)
		{
			lookAtTargetScript.EnableLooking = false;
		}
        if (OnAnimationChanged != null)
        {
            OnAnimationChanged(string.Empty);
        }
	}

	/// <summary>
	/// Cross-fade version of PlayAnimation with the same canInterrupt gate, head and look-at rules
	/// and change event. The default PlayMode.StopSameLayer fades out other clips on the clip's
	/// layer.
	/// </summary>
	private void CrossFadeAnimation(string animationName, float fadeLength = 0.3f, bool forceInterrupt = false, PlayMode mode = PlayMode.StopSameLayer)
	{
		Debug.Log("CrossFade : " + animationName);

		if (animationName == string.Empty)
		{
			return; // Do Nothing
		}

		if (canInterrupt || forceInterrupt)
		{
			var lookAtBall = animationAdjust.GetClipData(animationName).lookAtBall;

			if (headAnimation)
			{
				if (lookAtBall == false)
				{
					headAnimation.CrossFade(animationName, fadeLength, mode);
				}
				else
				{
					// When the head follows the ball, it fades to Idle_01 over a fixed 0.1 s,
					// whatever fadeLength the body uses.
					headAnimation.CrossFade(Clips.Idle_01, 0.1f, PlayMode.StopSameLayer);
				}
			}

			if (bodyAnimation)
			{
				bodyAnimation.CrossFade(animationName, fadeLength, mode);
			}
			if (lookAtTargetScript)
            {
			    lookAtTargetScript.EnableLooking = lookAtBall;
            }

			currentAnimationName = animationName;

            if (OnAnimationChanged != null)
            {
                OnAnimationChanged(animationName);
            }
		}
	}

	/// <summary>
	/// Blends a clip toward targetWeight on top of what is already playing, instead of replacing
	/// it. It ignores canInterrupt and does nothing if the clip is already playing on the body rig.
	/// </summary>
	private void BlendAnimation(string animationName, float targetWeight = 1.0f, float fadeLength = 0.3f)
	{
		// Skipping a clip that is already playing keeps a repeated call from restarting its weight
		// fade.
		if (animationName == string.Empty || IsAnimationPlaying(animationName))
		{
			return; // Do Nothing
		}

		var lookAtBall = animationAdjust.GetClipData(animationName).lookAtBall;

		if (headAnimation)
		{
			if (lookAtBall == false)
			{
				headAnimation.Blend(animationName, targetWeight, fadeLength);
			}
			else
			{
				// A look-at clip blends the head's Idle_01 to full weight, whatever targetWeight
				// the body gets.
				headAnimation.Blend(Clips.Idle_01, 1.0f, fadeLength);
			}
		}
		if (bodyAnimation)
		{
			bodyAnimation.Blend(animationName, targetWeight, fadeLength);
		}
		if (lookAtTargetScript)
		{
			lookAtTargetScript.EnableLooking = lookAtBall;
		}

		currentAnimationName = animationName;

        if (OnAnimationChanged != null)
        {
            OnAnimationChanged(animationName);
        }
	}

	/// <summary>
	/// Reports only the body rig. The head rig may be showing Idle_01 for look-at clips, so the
	/// body is the one to follow.
	/// </summary>
	private bool IsAnimationPlaying()
	{
		return bodyAnimation.isPlaying;
	}

	private bool IsAnimationPlaying(string animationName)
	{
		return bodyAnimation.IsPlaying(animationName);
	}

	private float GetHeadAnimationNormalizedTime(string clipName)
	{
		return headAnimation[clipName].normalizedTime;
	}

	private float GetBodyAnimationNormalizedTime(string clipName)
	{
		return bodyAnimation[clipName].normalizedTime;
	}

	/// <summary>
	/// Sets the animation state to Idle, then picks the idle clip from CurrentIdleState. Serving
	/// and Receiving cross-fade forcibly; Normal goes through PlayIdle, which respects
	/// canInterrupt.
	/// </summary>
	public void Idle(float fadeTime=0.1f)
	{
        CurrentAnimationState = State.Idle;

        switch (CurrentIdleState)
        {
            case IdleState.Normal:
                PlayIdle(fadeTime);
                break;
            case IdleState.Serving:
                CrossFadeAnimation(Clips.Serve_Idle, fadeTime, true, PlayMode.StopSameLayer);
                break;
            case IdleState.Receiving:
                CrossFadeAnimation(Clips.CatchIdle_03, fadeTime, true, PlayMode.StopSameLayer);
                break;
        }
	}

	public void PlayIdle(float fadeTime = 0.1f)
	{
		// Random choice between the two idle poses each call.
		var clipName = ExtRandom<string>.Choice(IdleClips);
        CrossFadeAnimation(clipName, fadeTime, false, PlayMode.StopSameLayer);
	}

    public void PlayCatchIdle()
    {
        StartCoroutine(PlayCatchIdleAndWait());
    }

    /// <summary>
    /// The random catch-idle clip is forced. The follow-up catch idle 03 is not forced, so it is
    /// dropped if something cleared canInterrupt during the wait.
    /// </summary>
    public IEnumerator PlayCatchIdleAndWait()
    {
        var clipName = ExtRandom<string>.Choice(CatchIdleClips);
        CrossFadeAnimation(clipName, 0.1f, true, PlayMode.StopSameLayer);
        yield return StartCoroutine(WaitForAnimation(clipName));
        CrossFadeAnimation(Clips.CatchIdle_03, 0.1f, false, PlayMode.StopSameLayer);
    }

	public void PlayServeIdle()
	{
		CrossFadeAnimation(Clips.Serve_Idle, 0.1f, true, PlayMode.StopSameLayer);
	}

	public IEnumerator PlayPointWinAndWait()
	{
		// Picks a win clip the character can play without walking out of its zone, plays it
		// forcibly and marks the state as Cinematic.
		var clipName = GetRandomClipNameForPointWinLose(PointWinClips);

		CurrentAnimationState = State.Cinematic;
		PlayAnimation(clipName, true);

		// The wait ends at 90% of the clip or on a tap. canInterrupt is restored only if this
		// coroutine runs to the end.
		canInterrupt = false;
        yield return StartCoroutine(WaitForAnimation(clipName, 0.9f, true));
		canInterrupt = true;
	}

	public IEnumerator PlayPointLoseAndWait()
	{
		var clipName = GetRandomClipNameForPointWinLose(PointLoseClips);

		CurrentAnimationState = State.Cinematic;
		PlayAnimation(clipName, true);

		canInterrupt = false;
        yield return StartCoroutine(WaitForAnimation(clipName, 0.9f, true));
		canInterrupt = true;
	}

	public IEnumerator PlayGameWinAndWait()
	{
		// Always plays this one fixed match-win clip. MatchWinAnimationName is not consulted here.
		var clipName = Clips.MatchWin_LeeShongWai;

		CurrentAnimationState = State.Cinematic;
		PlayAnimation(clipName, true);
		
		yield return StartCoroutine(WaitForAnimation(clipName, 0.95f, true));
	}

	public IEnumerator PlayGameLose01AndWait()
	{
		var clipName = Clips.MatchLose_01;

		CurrentAnimationState = State.Cinematic;
		PlayAnimation(clipName, true);

        yield return StartCoroutine(WaitForAnimation(clipName, 0.95f, true));
	}

    public IEnumerator PlayGameLose02AndWait()
    {
        var clipName = Clips.MatchLose_02;

        CurrentAnimationState = State.Cinematic;
        PlayAnimation(clipName, true);

        yield return StartCoroutine(WaitForAnimation(clipName, 0.95f, true));
    }

	/// <summary>
	/// Forced play followed by a skippable wait. Neither CurrentAnimationState nor canInterrupt is
	/// changed.
	/// </summary>
	public IEnumerator PlayClipAndWait(string clipName, float waitNormalizedTime = 0.95f)
	{
		PlayAnimation(clipName, true);
        yield return StartCoroutine(WaitForAnimation(clipName, waitNormalizedTime, true));
	}

	public IEnumerator CrossFadeAndWait(string clipName, float fadeTime = 0.3f, float waitNormalizedTime = 0.95f)
	{
		// This cross-fade is not forced, so while canInterrupt is false the clip does not start.
		// The wait then returns after one frame because the clip is not playing.
		CrossFadeAnimation(clipName, fadeTime);
		yield return StartCoroutine(WaitForAnimation(clipName, waitNormalizedTime, true));
	}

    public IEnumerator PlayServeBallAndWait(Ball ball)
    {
        // Reads the saved ball data without a null check, so a saved ball must exist before
        // serving.
        var speed = characterStatus.GetCurrentSavedBallData().movementSpeed;
        CurrentAnimationState = State.Hit;
        string clipName;

        // Example: a saved speed of 800 gives Serve_High, and 750 or less gives Serve_Low.
        if (speed > 750f)
        {
            clipName = Clips.Serve_High;
        }
        else
        {
            clipName = Clips.Serve_Low;
        }

        CrossFadeAnimation(clipName, 0.1f, false, PlayMode.StopSameLayer);

        // The coroutine returns to its caller at the contact frame, so the caller can launch the
        // ball then. The rest of the clip and the return to idle continue in a separate coroutine.
        var hitBallTime = GetHitBallNormalizedTime(clipName);
        canInterrupt = false;
        yield return StartCoroutine(WaitForAnimation(clipName, hitBallTime));
        canInterrupt = true;

        StartCoroutine(WaitForAnimationThenPlayIdle(clipName));
    }

	public IEnumerator PlayHitBallAndWait(string clipName, float speed = 0.0f)
	{
		CurrentAnimationState = State.Hit;

		// A speed of zero uses the clip's current speed through a cross-fade that is not forced. A
		// non-zero speed goes through CrossFadeBySpeed, which sets the speed and restores it after
		// the clip.
		if (speed == 0.0f)
		{
			CrossFadeAnimation(clipName, 0.1f);
		}
		else
		{
			StartCoroutine(CrossFadeBySpeed(clipName, 0.1f, speed));
		}

		// Same handoff as the serve: this coroutine returns at the contact frame with canInterrupt
		// restored, and WaitForAnimationThenPlayIdle finishes the clip and returns to idle.
		var hitBallTime = GetHitBallNormalizedTime(clipName);

		canInterrupt = false;
		yield return StartCoroutine(WaitForAnimation(clipName, hitBallTime));
		canInterrupt = true;

        StartCoroutine(WaitForAnimationThenPlayIdle(clipName));
	}

	public IEnumerator PlayFailHit()
	{
		var isSmash = false;

		CurrentAnimationState = State.Cinematic;

		// With no saved ball data, the ball is treated as not smashing and PlayFailSave runs.
		var ballData = characterStatus.GetCurrentSavedBallData();

		if (ballData != null)
		{
			isSmash = ballData.isSmashingDown;
		}

		if (isSmash)
		{
			yield return StartCoroutine(PlayFailSmash());
		}
		else
		{
			yield return StartCoroutine(PlayFailSave());
		}
	}

	public IEnumerator PlayFailSave()
	{
		var clipName = string.Empty;
		var distance = 0.0f;
		var characterPosition = thisTransform.position;
		// Mathf.Sign returns 1 for zero, so a character standing exactly on z = 0 counts as the
		// positive side.
		var characterCourtSign = Mathf.Sign(characterPosition.z);
		var ballPosition = GameManager.Instance.ballObject.transform.position;
		var leftHandedSign = characterStatus.IsLeftHanded ? -1 : 1;

		CurrentAnimationState = State.Cinematic;

        Debug.Log("FailSave");

		// Lateral offset mirrored by court side and handedness, so positive always means forehand
		// side. Example: right-handed, z < 0, character x = 1, ball x = -2 gives -1 - 2 = -3,
		// which is below -2, so FailSave02_Backhand is chosen.
		distance = characterPosition.x * characterCourtSign * leftHandedSign - ballPosition.x * characterCourtSign * leftHandedSign;

		if (distance > 2)
		{
			clipName = Clips.FailSave02_Forehand;
		}
		else if (distance < -2)
		{
			clipName = Clips.FailSave02_Backhand;
		}
		else if (distance > 0.5f)
		{
			clipName = Clips.FailSave01_Forehand;
		}
		else if (distance < -0.5f)
		{
			clipName = Clips.FailSave01_Backhand;
		}
		else
		{
			clipName = Clips.FailSave01_Middle;
		}

		CrossFadeAnimation(clipName, 0.1f);

		canInterrupt = false;
        yield return StartCoroutine(WaitForAnimation(clipName, 0.4f)); // *normalized time for hitting ball = 0.4067
		canInterrupt = true;
	}

	public IEnumerator PlayFailSmash()
	{
		var clipName = string.Empty;

		CurrentAnimationState = State.Cinematic;

		// A failed smash always uses the fast overhead clip, whatever the ball position.
		clipName = Clips.OverheadShot_Fast;
		CrossFadeAnimation(clipName, 0.1f);

		canInterrupt = false;
		yield return StartCoroutine(WaitForAnimation(clipName, 0.8f)); // *it's better to all clip end at 0.95, but in some clip end faster
		canInterrupt = true;
	}

	/// <summary>
	/// Picks the hit clip by predicting where the ball will be at five heights (3.2, 2.8, 2.0, 1.2
	/// and 0.6). Groups of candidates are tried in a fixed order, and each group runs only while
	/// clipName is still empty. Most choices are dropped again by CheckCharacterCanReachInTime if
	/// the character cannot get there and reach the contact frame before the ball. An empty result
	/// means no clip was found.
	/// </summary>
	public string GetHitBallAnimationClipName(Ball ball)
	{
		var clipName = string.Empty;
        var speed = 0.0f;
        var isSmashingDown = false;

        if (characterStatus.GetCurrentSavedBallData() != null)
        {
            speed = characterStatus.GetCurrentSavedBallData().movementSpeed;
            isSmashingDown = characterStatus.GetCurrentSavedBallData().isSmashingDown;
        }

        // Despite its name, this value is compared with a z position below, in the front-smash
        // test.
        var ballPositionYGround = -1.5f;
		var ballPositionYAtNearGroundHeight = -4.5f;
		var ballPositionYAtJumpHeight = 3.2f;
		var ballPositionYAtOverheadHighHeight = 2.8f;
		var ballPositionYAtOverheadLowHeight = 2.0f;
		var ballPositionYAtNormalHeight = 1.2f;
        var ballPositionYAtNearGroundHeightNormal = 0.6f;
        
        // Each lookup gives the predicted position and the time until the ball is near that
        // height. The time is what the reach checks compare against.
        var ballFutureDataAtJumpHeight = ball.GetBallFutureDataNearY(ballPositionYAtJumpHeight);
        var ballFutureDataAtOverheadHighHeight = ball.GetBallFutureDataNearY(ballPositionYAtOverheadHighHeight);
        var ballFutureDataAtOverheadLowHeight = ball.GetBallFutureDataNearY(ballPositionYAtOverheadLowHeight);
        var ballFutureDataAtNormalHeight = ball.GetBallFutureDataNearY(ballPositionYAtNormalHeight);
        var ballFutureDataAtNearGroundHeightNormal = ball.GetBallFutureDataNearY(ballPositionYAtNearGroundHeightNormal);
       
        var ballPositionAtJumpHeight = ballFutureDataAtJumpHeight.position;
        var ballPositionAtOverheadHighHeight = ballFutureDataAtOverheadHighHeight.position;
        var ballPositionAtOverheadLowHeight = ballFutureDataAtOverheadLowHeight.position;
        var ballPositionAtNormalHeight = ballFutureDataAtNormalHeight.position;
        var ballPositionAtNearGroundHeight = ballFutureDataAtNearGroundHeightNormal.position;

        var hittingHandMultiplier = characterStatus.IsLeftHanded ? -1 : 1;
        var characterPosition = thisTransform.position;
        // charCourtSide is +1 for a character on the negative-z half and -1 otherwise. Multiplying
        // a z by it makes larger values point toward z = 0 from this character's half.
        var charCourtSide = Mathf.Sign(characterPosition.z) * -1;

        Debug.Log("characterPosition = " + characterPosition + " ballPositionAtJumpHeight = " + ballPositionAtJumpHeight + " ballPositionAtOverheadHighHeight = " + ballPositionAtOverheadHighHeight + " ballPositionAtOverheadLowHeight = " + ballPositionAtOverheadLowHeight + " ballPositionAtNormalHeight = " + ballPositionAtNormalHeight + " ballPositionAtNearGroundHeight = " + ballPositionAtNearGroundHeight);

        // Select hit ball animation clip name (according to position of ball and character)
        if (isSmashingDown)
        {
            // ** Early check clips

            // Overhead smash front side
            if (characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtOverheadLowHeight) && (ballPositionAtOverheadLowHeight.z * charCourtSide) > ballPositionYGround)
            {
                // Front smashes are read at the 2.0 height. A clip picked in this group is kept
                // without a reach check, so the jump and back-side groups are skipped.
                var angleOfBall = BallAngleFromCharacter(characterPosition, ballPositionAtOverheadLowHeight);
                var ballPositionFromCharacter = BallPositionFromCharacter(characterPosition, ballPositionAtOverheadLowHeight);

                // The relative x and z come from BallPositionFromCharacter: positive z is toward z
                // = 0, and x is mirrored by court side. Wide, shallow balls get the 45-degree net
                // smashes.
                if (Mathf.Abs(ballPositionFromCharacter.x) > 1.4f && ballPositionFromCharacter.z < 1.4f)
                {
                    if (angleOfBall > 0)
                    {
                        clipName = Clips.Net_Smash_Forehand_FrontRight45;
                    }
                    else
                    {
                        clipName = Clips.Net_Smash_Forehand_FrontLeft45;
                    }
                }
                else if (Mathf.Abs(ballPositionFromCharacter.x) <= 1.7f)
                {
                    // Example: a relative position of (0.5, 2.0) gives a standing net smash,
                    // forehand or backhand by angle. A z of 3.0 gives the one-step front smash,
                    // and a z of 5.0 gives the two-step version.
                    if (ballPositionFromCharacter.z <= 2.5f)
                    {
                        if (angleOfBall > 0)
                        {
                            clipName = Clips.Net_Smash_Forehand;
                        }
                        else
                        {
                            clipName = Clips.Net_Smash_Backhand;
                        }
                    }
                    else if (ballPositionFromCharacter.z <= 4.2f)
                    {
                        clipName = Clips.Net_Smash_Forehand_Front_1Step;
                    }
                    else
                    {
                        clipName = Clips.Net_Smash_Forehand_Front_2Steps;
                    }
                }
                else if (Mathf.Abs(ballPositionFromCharacter.x) > 3.4f && ballPositionFromCharacter.z > 3.5)
                {
                    if (angleOfBall > 0)
                    {
                        clipName = Clips.Net_Smash_Forehand_FrontRight45_2Steps;
                    }
                    else
                    {
                        clipName = Clips.Net_Smash_Forehand_FrontLeft45_2Steps;
                    }
                }
                else if (Mathf.Abs(ballPositionFromCharacter.x) > 1.7f && ballPositionFromCharacter.z > 3.5)
                {
                    if (angleOfBall > 0)
                    {
                        clipName = Clips.Net_Smash_Forehand_FrontRight30_2Steps;
                    }
                    else
                    {
                        clipName = Clips.Net_Smash_Forehand_FrontLeft30_2Steps;
                    }
                }
                else if (Mathf.Abs(ballPositionFromCharacter.x) > 3.4f && ballPositionFromCharacter.z > 2.5)
                {
                    if (angleOfBall > 0)
                    {
                        clipName = Clips.Net_Smash_Forehand_FrontRight60_2Steps;
                    }
                    else
                    {
                        clipName = Clips.Net_Smash_Forehand_FrontLeft60_2Steps;
                    }
                }
                else
                {
                    if (angleOfBall > 0)
                    {
                        clipName = Clips.Net_Smash_Forehand_FrontRight45_1Step;
                    }
                    else
                    {
                        clipName = Clips.Net_Smash_Forehand_FrontLeft45_1Step;
                    }
                }
            }

            // Jump smash
            if (clipName == string.Empty && characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtJumpHeight))
            {
                // Tries the jump smash first, then the back smash 03. Each is checked against the
                // time for the ball to reach the jump height, and the group leaves clipName empty
                // if neither fits.
                clipName = Clips.Jump_Smash;

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtJumpHeight))
                {
                    clipName = string.Empty;
                }

                if (clipName == string.Empty)
                {
                    clipName = Clips.Overhead_Back_Smash_03;
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtJumpHeight))
                {
                    clipName = string.Empty;
                }
            }

            // Overhead smash back side
            if (clipName == string.Empty && characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtOverheadHighHeight))
            {
                var angleOfBall = BallAngleFromCharacter(characterPosition, ballPositionAtOverheadHighHeight);
                var ballPositionFromCharacter = BallPositionFromCharacter(characterPosition, ballPositionAtOverheadHighHeight);

                // The fast smash needs its clip loaded, for example from an action pack, and the
                // ball behind and to the negative-x side of the character: relative x below -1.4
                // and relative z below -0.6.
                if (CheckClipLoaded(Clips.Fastsmash) && ballPositionFromCharacter.x < -1.4f && ballPositionFromCharacter.z < -0.6f)
                {
                    clipName = Clips.Fastsmash;
                }
                else if (Mathf.Abs(ballPositionAtOverheadHighHeight.x - characterPosition.x) > 1.0f && angleOfBall < 0 && (ballPositionAtOverheadHighHeight.z * charCourtSide) > -2.0f)
                {
                    clipName = Clips.Backhand_Smash;
                }
                else
                {
                    clipName = Clips.Overhead_Back_Smash_02;
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtOverheadHighHeight))
                {
                    clipName = string.Empty;
                }

                if (clipName == string.Empty)
                {
                    clipName = Clips.OverheadShot_Fast;
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtOverheadHighHeight))
                {
                    clipName = string.Empty;
                }
            }

            // When no smash fits, the ball is handled as a normal shot below. Writing false into
            // the saved ball data makes later reads of it, such as PlayFailHit, also treat it as
            // not smashing.
            if (clipName == string.Empty)
            {
                isSmashingDown = false;

                if (characterStatus.GetCurrentSavedBallData() != null)
                {
                    characterStatus.GetCurrentSavedBallData().isSmashingDown = isSmashingDown;
                }
            }
        }
        
        if (!isSmashingDown)
        {
            // ** Early check clips

            // Net shot
            if (characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtNormalHeight) && CheckPositionAtCourt(ballPositionAtNormalHeight, CourtPosition.Front))
            {
                // Net shots need the ball at normal height and inside the Front zone on this
                // character's half. Only the forehand or backhand choice is made, by the sign of
                // the angle.
                var angleOfBall = BallAngleFromCharacter(characterPosition, ballPositionAtNormalHeight);

                if (angleOfBall > 0)
                {
                    clipName = Clips.Net_Play_Forehand;
                }
                else
                {
                    clipName = Clips.Net_Play_Backhand;
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtNormalHeight))
                {
                    clipName = string.Empty;
                }
            }

            // Drop shot
            if (clipName == string.Empty && characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtJumpHeight))
            {
                var angleOfBall = BallAngleFromCharacter(characterPosition, ballPositionAtJumpHeight);

                // This group picks a clip only when the ball at jump height is within 1 unit of
                // the character's z. Otherwise clipName stays empty, and the reach check keeps it
                // empty.
                if (Mathf.Abs(ballPositionAtJumpHeight.z - characterPosition.z) < 1.0f)
                {
                    if (Mathf.Abs(ballPositionAtJumpHeight.x - characterPosition.x) > 3.2f)
                    {
                        if (angleOfBall > 0)
                        {
                            clipName = Clips.Overhead_Right90_Clear_2Step;
                        }
                        else
                        {
                            clipName = Clips.Overhead_Left90_Clear_2Step;
                        }
                    }
                    else if (Mathf.Abs(ballPositionAtJumpHeight.x - characterPosition.x) > 1.7f)
                    {
                        if (angleOfBall > 0)
                        {
                            clipName = Clips.Overhead_Right90_Clear_1Step;
                        }
                        else
                        {
                            clipName = Clips.Overhead_Left90_Clear_1Step;
                        }
                    }
                    else if (Mathf.Abs(ballPositionAtJumpHeight.x - characterPosition.x) > 1.0f)
                    {
                        if (angleOfBall > 0)
                        {
                            clipName = Clips.Overhead_Right90_Clear_1Step;
                        }
                        else
                        {
                            clipName = Clips.Overhead_Left90_Clear_1Step;
                        }
                    }
                    else
                    {
                        clipName = Clips.Jump_DropShot;
                    }
                }

                // The reach check returns false for an empty name, so this line also leaves an
                // empty result unchanged.
                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtJumpHeight))
                {
                    clipName = string.Empty;
                }
            }

            // Back side overhead clear (not smashing)
            if (clipName == string.Empty && characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtOverheadHighHeight))
            {
                var angleOfBall = BallAngleFromCharacter(characterPosition, ballPositionAtOverheadHighHeight);
                var distanceOnSameHeight = MyMath.DistanceOnSameHeight(characterPosition, ballPositionAtOverheadHighHeight);
                var ballFromCharacterPosition = BallPositionFromCharacter(characterPosition, ballPositionAtOverheadHighHeight);

                // Relative z above -1 means the ball is roughly level with or ahead of the
                // character: it gives a backhand high if the ball is well to the negative-x side,
                // otherwise a fast or slow overhead split at a speed of 650.
                if (ballFromCharacterPosition.z > -1.0f)
                {
                    if (ballFromCharacterPosition.x < -1.0f)
                    {
                        clipName = Clips.Backhand_High;
                    }
                    else if (speed > 650.0f)
                    {
                        clipName = Clips.OverheadShot_Fast;
                    }
                    else
                    {
                        clipName = Clips.OverheadShot_Slow;
                    }
                }
                else if (ballFromCharacterPosition.z < -2.3f)
                {
                    // Deep balls, behind by more than 2.3, are split by lateral distance. Example:
                    // relative (-2.5, -2.5) gives |x| > 1.8, so the left 30-degree two-step clear
                    // is chosen; a relative (-4.0, -3.0) gives the left 45-degree two-step clear.
                    if (Mathf.Abs(ballFromCharacterPosition.x) > 3.8f)
                    {
                        if (ballFromCharacterPosition.z < -2.7f)
                        {
                            if (angleOfBall > 0)
                            {
                                clipName = Clips.Overhead_BackRight45_Clear_2Step;
                            }
                            else
                            {
                                clipName = Clips.Overhead_BackLeft45_Clear_2Step;
                            }
                        }
                        else
                        {
                            if (angleOfBall > 0)
                            {
                                clipName = Clips.Overhead_BackRight60_Clear_2Step;
                            }
                            else
                            {
                                clipName = Clips.Overhead_BackLeft60_Clear_2Step;
                            }
                        }
                    }
                    else if (Mathf.Abs(ballFromCharacterPosition.x) > 1.8f)
                    {
                        if (angleOfBall > 0)
                        {
                            clipName = Clips.Overhead_BackRight30_Clear_2Step;
                        }
                        else
                        {
                            clipName = Clips.Overhead_BackLeft30_Clear_2Step;
                        }
                    }
                    else
                    {
                        clipName = Clips.Overhead_Back_Clear_04;
                    }
                }
                else if (Mathf.Abs(ballFromCharacterPosition.x) > 1.4f)
                {
                    if (ballFromCharacterPosition.z < -1.5f)
                    {
                        if (angleOfBall > 0)
                        {
                            clipName = Clips.Overhead_BackRight45_Clear_1Step;
                        }
                        else
                        {
                            // On the backhand side the drop-shot trick replaces the left 45-degree
                            // one-step clear whenever it is loaded.
                            if (CheckClipLoaded(Clips.Dropshot_Trick))
                            {
                                clipName = Clips.Dropshot_Trick;
                            }
                            else
                            {
                                clipName = Clips.Overhead_BackLeft45_Clear_1Step;
                            }
                        }
                    }
                    else
                    {
                        if (angleOfBall > 0)
                        {
                            clipName = Clips.Overhead_BackRight45_Clear;
                        }
                        else
                        {
                            clipName = Clips.Overhead_BackLeft45_Clear;
                        }
                    }
                }
                else
                {
                    // Balls nearly straight behind, with |x| at most 1.4, use the depth of
                    // relative z. Example: a relative z of -2.0 gives back clear 03, and -1.4
                    // gives back clear 02.
                    if (ballFromCharacterPosition.z < -1.6f)
                    {
                        clipName = Clips.Overhead_Back_Clear_03;
                    }
                    else if (ballFromCharacterPosition.z < -1.2f)
                    {
                        clipName = Clips.Overhead_Back_Clear_02;
                    }
                    else
                    {
                        if (speed > 650.0f)
                        {
                            clipName = Clips.OverheadShot_Fast;
                        }
                        else
                        {
                            clipName = Clips.OverheadShot_Slow;
                        }
                    }
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtOverheadHighHeight))
                {
                    clipName = string.Empty;
                }

                //counter front forehand
                if (clipName == string.Empty && distanceOnSameHeight < 1.5f && CheckPositionAtCourt(ballPositionAtOverheadHighHeight, CourtPosition.Front))
                {
                    // The fallback counter is used only when the overhead clear failed and the
                    // ball is within 1.5 horizontally and in the Front zone. It goes through its
                    // own reach check next.
                    clipName = Clips.Counter_Front_01;
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtOverheadHighHeight))
                {
                    clipName = string.Empty;
                }
            }

            // Front side clear or backhand
            if (clipName == string.Empty && characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtOverheadLowHeight))
            {
                var angleOfBall = BallAngleFromCharacter(characterPosition, ballPositionAtOverheadLowHeight);
                var distanceOnSameHeight = MyMath.DistanceOnSameHeight(characterPosition, ballPositionAtOverheadLowHeight);
                var ballFromCharacterPosition = BallPositionFromCharacter(characterPosition, ballPositionAtOverheadLowHeight);

                // Wide backhand-side balls at the 2.0 height get the backhand mid clip. Balls well
                // behind the character and more than 2 to the side get a side overhead by angle
                // and speed. Any other ball leaves clipName empty here.
                if (Mathf.Abs(ballPositionAtOverheadLowHeight.x - characterPosition.x) > 1.0f && angleOfBall < 0)
                {
                    clipName = Clips.Backhand_Mid;
                }
                else if ((ballPositionAtOverheadLowHeight.z * charCourtSide) < (characterPosition.z * charCourtSide) - 1.0f && Mathf.Abs(ballPositionAtOverheadLowHeight.x - characterPosition.x) > 2.0f)
                {
                    if (angleOfBall > 0)
                    {
                        if (speed > 650.0f)
                        {
                            clipName = Clips.OverheadShot_Fast_ForehandSide;
                        }
                        else
                        {
                            clipName = Clips.OverheadShot_Slow_ForehandSide;
                        }
                    }
                    else
                    {
                        if (speed > 650.0f)
                        {
                            clipName = Clips.OverheadShot_Fast_BackhandSide;
                        }

                        else
                        {
                            clipName = Clips.OverheadShot_Slow_BackhandSide;
                        }
                    }
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtOverheadLowHeight))
                {
                    clipName = string.Empty;
                }

                //defend II
                if (clipName == string.Empty && CheckClipLoaded(Clips.Defend_II_Trick) && ballFromCharacterPosition.z < 1.5f)
                {
                    // The defend trick is tried only when loaded and when the ball is less than
                    // 1.5 ahead of the character in relative z.
                    clipName = Clips.Defend_II_Trick;
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtOverheadLowHeight))
                {
                    clipName = string.Empty;
                }

                //counter front
                if (clipName == string.Empty && distanceOnSameHeight < 1.5f && CheckPositionAtCourt(ballPositionAtOverheadLowHeight, CourtPosition.Front))
                {
                    // The counters split the angle into left (-135 to -45), front (-45 to 45) and
                    // everything else. An angle of exactly ±45 falls into the last branch.
                    if (angleOfBall > -135f && angleOfBall < -45f) // NOTE: Player's left
                    {
                        clipName = Clips.Counter_Backhand_01;
                    }
                    else if (angleOfBall > -45f && angleOfBall < 45f) // NOTE: Player's front
                    {
                        clipName = Clips.Counter_Front_02;
                    }
                    else // NOTE: Player's backhand or right
                    {
                        clipName = Clips.Counter_Back_02;
                    }
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtOverheadLowHeight))
                {
                    clipName = string.Empty;
                }
            }

            //low hit
            if (clipName == string.Empty && characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtNormalHeight))
            {
                var angleOfBall = BallAngleFromCharacter(characterPosition, ballPositionAtNormalHeight);

                // Because charCourtSide is ±1, this test is the same as a lateral distance over
                // 0.9. Example: character x = 0 and ball x = -1.2 give a normal shot, forehand or
                // backhand by angle; ball x = 0.5 gives the front mid-height bend save.
                if ((ballPositionAtNormalHeight.x * charCourtSide) > (characterPosition.x * charCourtSide) + 0.9f || (ballPositionAtNormalHeight.x * charCourtSide) < (characterPosition.x * charCourtSide) - 0.9f)
                {
                    if (angleOfBall > 0)
                    {
                        clipName = Clips.NormalShot_Forehand;
                    }
                    else
                    {
                        clipName = Clips.NormalShot_Backhand;
                    }
                }
                else
                {
                    clipName = Clips.BendSave_Front_Midhit_Normal;
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtNormalHeight))
                {
                    clipName = string.Empty;
                }
            }

            //bendsave
            if (clipName == string.Empty && characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtNearGroundHeight))
            {
                // Balls more than 2 to the side near the ground get a side low hit or backhand
                // low. These skip the inner reach check and meet only the one at the end of the
                // group.
                if (Mathf.Abs(ballPositionAtNearGroundHeight.x - characterPosition.x) > 2.0f)
                {
                    var angleOfBall = BallAngleFromCharacter(characterPosition, ballPositionAtNearGroundHeight);

                    if (angleOfBall > 0)
                    {
                        clipName = Clips.Side_Right_Lowhit_Normal;
                    }
                    else
                    {
                        clipName = Clips.Backhand_Low;
                    }
                }
                else
                {
                    var angleOfBall = BallAngleFromCharacter(characterPosition, ballPositionAtNearGroundHeight);
                    var ballFromCharacterPosition = BallPositionFromCharacter(characterPosition, ballPositionAtNearGroundHeight);

                    // Bend-save tricks need the ball in the Front zone, more than 2 ahead and with
                    // relative x under 1.7. The forehand trick wins when both tricks are loaded.
                    if (CheckPositionAtCourt(ballPositionAtNearGroundHeight, CourtPosition.Front) && ballFromCharacterPosition.z > 2 && ballFromCharacterPosition.x < 1.7f)
                    {
                        if (CheckClipLoaded(Clips.Bendsave_Forehand_Trick))
                        {
                            clipName = Clips.Bendsave_Forehand_Trick;
                        }
                        else if (CheckClipLoaded(Clips.Bendsave_Backhand_Trick))
                        {
                            clipName = Clips.Bendsave_Backhand_Trick;
                        }
                    }

                    if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtNearGroundHeightNormal))
                    {
                        clipName = string.Empty;
                    }

                    if (clipName == string.Empty)
                    {
                        // The same symmetric lateral test, with a 0.7 margin. Outside it the bend
                        // save is chosen by angle and by the 650 speed split. Inside it only a
                        // frontal angle between -45 and 45 gets a clip, so other angles fall
                        // through empty.
                        if ((ballPositionAtNearGroundHeight.x * charCourtSide) > (characterPosition.x * charCourtSide) + 0.7f || (ballPositionAtNearGroundHeight.x * charCourtSide) < (characterPosition.x * charCourtSide) - 0.7f)
                        {
                            if (angleOfBall > 0)
                            {
                                if (speed > 650.0f)
                                {
                                    clipName = Clips.BendSaveHigh_Forehand;
                                }
                                else
                                {
                                    clipName = Clips.BendSave_Forehand;
                                }
                            }
                            else
                            {
                                if (speed > 650.0f)
                                {
                                    clipName = Clips.BendSaveHigh_Backhand;
                                }
                                else
                                {
                                    clipName = Clips.BendSave_Backhand;
                                }
                            }
                        }
                        else
                        {
                            if (angleOfBall > -45f && angleOfBall < 45f) // NOTE: Player's front
                            {
                                clipName = Clips.BendSave_Front_Lowhit_Normal;
                            }
                        }
                    }
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtNearGroundHeightNormal))
                {
                    clipName = string.Empty;
                }
            }

            //counter
            if (clipName == string.Empty && characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtNormalHeight))
            {
                var angleOfBall = BallAngleFromCharacter(characterPosition, ballPositionAtNormalHeight);
                var distanceOnSameHeight = MyMath.DistanceOnSameHeight(characterPosition, ballPositionAtNormalHeight);

                // The defend-one trick needs the ball within 1 unit horizontally at normal height
                // and its clip loaded.
                if (distanceOnSameHeight < 1.0f && CheckClipLoaded(Clips.Defend_I_Trick))
                {
                    clipName = Clips.Defend_I_Trick;
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtNormalHeight))
                {
                    clipName = string.Empty;
                }

                // Front and Middle
                if (clipName == string.Empty && distanceOnSameHeight < 2.0f)
                {
                    // Middle
                    if (angleOfBall < 60.0f && angleOfBall > -60.0f &&
                       (CheckPositionAtCourt(ballPositionAtNormalHeight, CourtPosition.Front) || CheckPositionAtCourt(ballPositionAtNormalHeight, CourtPosition.Middle)))
                    {
                        // Frontal balls within 60 degrees in the Front or Middle zone get a middle
                        // bend save, the high version above a speed of 650. Within 2 units but
                        // outside that cone, only Front-zone balls get a counter.
                        if (speed > 650.0f)
                        {
                            clipName = Clips.BendSaveHigh_Middle; // Middle + Front
                        }
                        else
                        {
                            clipName = Clips.BendSave_Middle; // Middle
                        }
                    }
                    else
                    {
                        // Front
                        if (CheckPositionAtCourt(ballPositionAtNormalHeight, CourtPosition.Front))
                        {
                            // Example: an angle of -90 gives counter back 01, 100 gives counter
                            // forehand 02, and 170 or -170 falls to counter forehand 03.
                            if (angleOfBall < -60.0f && angleOfBall > -150.0f) // NOTE: Player's left
                            {
                                clipName = Clips.Counter_Back_01;
                            }
                            else if (angleOfBall < 150.0f && angleOfBall > 60.0f) // NOTE: Player's right
                            {
                                clipName = Clips.Counter_Forehand_02;
                            }
                            else // NOTE: Player's front
                            {
                                clipName = Clips.Counter_Forehand_03;
                            }
                        }
                    }
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtNormalHeight))
                {
                    clipName = string.Empty;
                }
            }

            //counter
            if (clipName == string.Empty && characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtNearGroundHeight) && CheckPositionAtCourt(ballPositionAtNearGroundHeight, CourtPosition.Front))
            {
                var angleOfBall = BallAngleFromCharacter(characterPosition, ballPositionAtNearGroundHeight);
                var distanceOnSameHeight = MyMath.DistanceOnSameHeight(characterPosition, ballPositionAtNearGroundHeight);

                // Near-ground counters in the Front zone within 2 units, split into four quadrants
                // by angle. Exact boundary angles such as 45 fall to the last branch.
                if (distanceOnSameHeight < 2f)
                {
                    if (angleOfBall > -135f && angleOfBall < -45f) // NOTE: Player's left
                    {
                        clipName = Clips.Counter_Backhand_02;
                    }
                    else if (angleOfBall > -45f && angleOfBall < 45f) // NOTE: Player's front
                    {
                        clipName = Clips.Counter_Backhand_03;
                    }
                    else if (angleOfBall > 45f && angleOfBall < 135f) // NOTE: Player's right
                    {
                        clipName = Clips.Counter_Forehand_01;
                    }
                    else // NOTE: Player's Backhand or left
                    {
                        clipName = Clips.Counter_Back_03;
                    }
                }

                if (!CheckCharacterCanReachInTime(clipName, ballFutureDataAtNearGroundHeightNormal))
                {
                    clipName = string.Empty;
                }
            }

            //if none 
            if (clipName == string.Empty && characterStatus.CheckIsPositionOnCharacterSide(ballPositionAtNearGroundHeight))
            {
                // The last fallback has no reach check, so any ball whose near-ground point lies
                // on this character's half gets a clip even when it cannot be reached.
                clipName = Clips.Counter_Backhand_03;
            }
        }

        Debug.LogWarning("clipName = " + clipName);

		return clipName;
	}

    /// <summary>
    /// Caculate angle from char position to ball position.
    /// Right Handed
    /// Forehand = Positive (Clockwise) 
    /// Backhand = Negative (Counter-Clockwise)
    /// </summary>
    private float BallAngleFromCharacter(Vector3 characterPosition, Vector3 ballPosition) 
    {
        // A character on the positive-z half gets both points mirrored through the origin, so
        // angles on both halves are measured in the same frame. Left-handed players then have the
        // sign flipped, so positive stays forehand.
        if (characterPosition.z >= 0)
        {
            ballPosition.x *= -1;
            ballPosition.z *= -1;
            characterPosition.x *= -1;
            characterPosition.z *= -1;
        }

		var angle = MyMath.AngleOnSameHeight(characterPosition, ballPosition);

        if (characterStatus.IsLeftHanded)
        {
            angle = -angle;
        }

		return angle;
    }

    private Vector3 BallPositionFromCharacter(Vector3 characterPosition, Vector3 ballPosition)
    {
        var positionFromCharacter = new Vector3();
        // The offset is mirrored by court side, so positive z points from the character's half
        // toward z = 0 and x keeps the same handed sense on both halves. At z = 0 Mathf.Sign gives
        // 1, so the character counts as the positive-z half, as in BallAngleFromCharacter.
        var charCourtSide = Mathf.Sign(characterPosition.z) * -1;

        positionFromCharacter.x = charCourtSide * (ballPosition.x - characterPosition.x);
        positionFromCharacter.y = charCourtSide * (ballPosition.y - characterPosition.y);
        positionFromCharacter.z = charCourtSide * (ballPosition.z - characterPosition.z);

        return positionFromCharacter; 
    }

    // Check if character can move to the position of ball in time
    private bool CheckCharacterCanReachInTime(string clipName, Ball.FutureData ballFutureData)
    {
        // Do Nothing
        if (clipName == string.Empty)
        {
            return false;
        }

        var distance = 0.0f;
        var timeToReachTarget = 0.0f;
        var hitBallTime = 0.0f;
        // The clip's ballPositionOffset is where the ball sits relative to the body at contact.
        // Subtracting it from the predicted ball position gives the spot the character must stand
        // on.
        var ballPositionOffset = animationAdjust.GetClipData(clipName).ballPositionOffset;

        // The offset is passed through CharacterStatus before use, so one offset per clip can
        // serve both halves and handedness.
        ballPositionOffset = characterStatus.GetNormalizedOffsetPosition(ballPositionOffset);

        var targetPosition = ballFutureData.position - ballPositionOffset;
        // The stand spot is flattened to the ground, and the distance is taken from the
        // character's current position.
        targetPosition.y = 0;

        distance = Vector3.Distance(thisTransform.position, targetPosition);

        // Uses dash speed. A zero speed makes the time infinite, or NaN at zero distance, and the
        // comparison below then fails, so no clip is reachable.
        var movementSpeed = movementScript.GetMovementSpeed() * movementScript.maxDashSpeedMultiplier;

        // The fixed 0.5 s is added to every move time. Example: distance 3 at speed 5 with a dash
        // multiplier of 1.2 gives 3 / 6 + 0.5 = 1.0 s.
        timeToReachTarget = (distance / movementSpeed) + 0.5f;

        hitBallTime = GetHitBallTime(clipName, maxAnimationSpeed);

        // Continuing the example, a 1.2 s clip hitting at 0.5 and timed at speed 2 adds 0.3 s, so
        // the ball must need more than 1.3 s to reach that height.
        if ((timeToReachTarget + hitBallTime) < ballFutureData.timeToReach)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Depth zones measured from z = 0 toward this character's own back line. The ranges overlap:
    /// Front is 0 to 2, Middle 1.5 to 4.5 and Back 4 to 8, so a depth of 1.8 counts as both Front
    /// and Middle.
    /// </summary>
    private enum CourtPosition
    {
        Front,
        Middle,
        Back
    }

    // Check if given position with given court position in this court 
    private bool CheckPositionAtCourt(Vector3 checkPosition, CourtPosition courtPosition)
    {
        // Court long service line position
        var frontLimit = 0.0f;
        var middleLimit = 2.0f;
        // Court short service line position
        var middleLimit2 = 1.5f;
        var backLimit = 4.5f;
        // Court back boundary position
        var middleLimit3 = 4.0f;
        var backLimit2 = 8.0f;

        // The side comes from this character, not from the checked point, so a point on the other
        // half has negative depth and fails every zone.
        var playerSide = Mathf.Sign(thisTransform.position.z);
        var checkPositionZ = checkPosition.z;
        var courtLongServiceLineExtend = 0.0f;
        var courtBackBoundaryLineExtend = 0.0f;
        
        switch (courtPosition)
        {
            case CourtPosition.Front: 
                {
                    courtLongServiceLineExtend = frontLimit;
                    courtBackBoundaryLineExtend = middleLimit;
                    break;
                }

            case CourtPosition.Middle: 
                {
                    courtLongServiceLineExtend = middleLimit2;
                    courtBackBoundaryLineExtend = backLimit;
                    break;
                }
            case CourtPosition.Back: 
                {
                    courtLongServiceLineExtend = middleLimit3;
                    courtBackBoundaryLineExtend = backLimit2;
                    break;
                }

        }

        // Both bounds are strict. Example: a character at z = -3 checking a point at z = -1 gets a
        // depth of 1, which is in Front but not in Middle.
        if (checkPositionZ * playerSide > courtLongServiceLineExtend && checkPositionZ * playerSide < courtBackBoundaryLineExtend)
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// Uses only the near-ground prediction: a negative angle gives the backhand flapping save, and
	/// zero or positive gives the forehand one.
	/// </summary>
	public string GetDefendAnimationClipName(Ball ball)
	{
		var clipName = string.Empty;

        var ballPositionYAtJumpHeight = 3.2f;
        var ballPositionYAtOverheadHighHeight = 2.8f;
        var ballPositionYAtOverheadLowHeight = 2.0f;
        var ballPositionYAtNormalHeight = 1.2f;
        var ballPositionYAtNearGroundHeightNormal = 0.6f;

        var ballFutureDataAtNearGroundHeightNormal = ball.GetBallFutureDataNearY(ballPositionYAtNearGroundHeightNormal);

        var characterPosition = thisTransform.position;
        var angleOfBall = BallAngleFromCharacter(characterPosition, ballFutureDataAtNearGroundHeightNormal.position);

        if (angleOfBall < 0)
        {
            clipName = Clips.FlappingSave_Backhand;
        }
        else
        {
            clipName = Clips.FlappingSave_Forehand;
        }

		return clipName;
	}

    /// <summary>
    /// Sets the clip's speed on both rigs, cross-fades to it, waits, then writes back the speed
    /// read before the change. For a Loop or PingPong clip, WaitForAnimation returns without
    /// waiting.
    /// </summary>
    private IEnumerator CrossFadeBySpeed(string clipName, float fadeTime, float speed)
    {
        // The restore value is read from the body rig, and SetClipSpeed writes it to the head too.
        var originalSpeed = bodyAnimation[clipName].speed;

        SetClipSpeed(clipName, speed);
        CrossFadeAnimation(clipName, fadeTime);

        yield return StartCoroutine(WaitForAnimation(clipName));

        // Restoring the speed after the cross-fade means the next play of this clip starts from
        // the speed AnimationAdjust gave it.
        SetClipSpeed(clipName, originalSpeed);
    }

    /// <summary>
    /// The head rig may lack the clip, so it is checked. The body rig must have it, because the
    /// indexer returns null for a missing clip.
    /// </summary>
    public void SetClipSpeed(string clipName, float speed)
    {
        if (headAnimation && headAnimation[clipName] != null)
        {
            headAnimation[clipName].speed = speed;
        }
        if (bodyAnimation)
        {
            bodyAnimation[clipName].speed = speed;
        }
    }

    public float GetClipSpeed(string clipName)
    {
        return bodyAnimation[clipName].speed;
    }

    /// <summary>
    /// Rejection sampling: draws until the clip is loaded on the body rig and is not excluded for
    /// the current zone. At least one clip in listOfClips must pass both tests, or the loop never
    /// ends.
    /// </summary>
    private string GetRandomClipNameForPointWinLose(string[] listOfClips)
    {
        string randomClipName;
        var clipsNotAllowed = new string[0];

        // Front is tested first, so a character in the Front and Middle overlap is treated as
        // Front. Example: in the Back zone, the lose pool drops point lose 02 and draws from the
        // remaining three.
        if (CheckPositionAtCourt(thisTransform.position, CourtPosition.Front))
        {
            clipsNotAllowed = WalkForwardClips;
        }
        else if (CheckPositionAtCourt(thisTransform.position, CourtPosition.Back))
        {
            clipsNotAllowed = WalkBackwardClips;
        }

        do
        {
            randomClipName = ExtRandom<string>.Choice(listOfClips);
        } while ((Array.IndexOf(clipsNotAllowed, randomClipName) >= 0) || (bodyAnimation[randomClipName] == null));

        return randomClipName;
    }

    public static string GetAwardAnimationClipName(AwardAnimationType awardAnimation)
    {
        var awardAnimations = new string[] { Clips.GetAward_BWF, Clips.GetAward_Olympic, Clips.GetAward_Thomas };
        // Casting the enum gives the index, so BWF is 0, Olympic 1 and Thomas 2. A value outside
        // the enum's range throws.
        return awardAnimations[(int)awardAnimation];
    }

    /// <summary>
    /// Injury clips are forced and marked Cinematic. The wait has no skip and no ratio, so it runs
    /// until the body clip stops.
    /// </summary>
    public IEnumerator PlayInjury01AndWait()
    {
        var clipName = Clips.Injury_01;
        CurrentAnimationState = State.Cinematic;
        PlayAnimation(clipName, true);
        yield return StartCoroutine(WaitForAnimation(clipName));
    }

    public IEnumerator PlayInjury02AndWait()
    {
        var clipName = Clips.Injury_02;
        CurrentAnimationState = State.Cinematic;
        PlayAnimation(clipName, true);
        yield return StartCoroutine(WaitForAnimation(clipName));
    }

    public IEnumerator PlayInjuryRecoverAndWait()
    {
        var clipName = Clips.Injury_Recover;
        CurrentAnimationState = State.Cinematic;
        PlayAnimation(clipName, true);
        yield return StartCoroutine(WaitForAnimation(clipName));
    }

    /// <summary>
    /// The Animation indexer returns null for an unknown name. The trick clips that come from
    /// action packs are checked this way before they are chosen.
    /// </summary>
    public bool CheckClipLoaded(string clipName)
    {
        return (bodyAnimation[clipName] != null);
    }

    /// <summary>
    /// Adds a pack's clips to both rigs under their own names, so the clip-choice code and the
    /// CheckClipLoaded tests can find them.
    /// </summary>
    public void LoadActionPack(ActionPackData actionPackData)
    {
        if (headAnimation)
        {
            var headAnimations = actionPackData.GetHeadAnimations();
            foreach (var headClip in headAnimations)
            {
                this.headAnimation.AddClip(headClip, headClip.name);
            }
        }
        if (bodyAnimation)
        {
            var bodyAnimations = actionPackData.GetBodyAnimations();
            foreach (var bodyClip in bodyAnimations)
            {
                this.bodyAnimation.AddClip(bodyClip, bodyClip.name);
            }

            // Clip data is registered only for body clips and only when a body rig exists. Without
            // it, GetClipData would have no entry for the pack's clips.
            animationAdjust.AddClipData(actionPackData.GetBodyAnimations());
        }

        // The pack's unique win clip name is stored for callers. The pack must define
        // uniqueWinAnimation with a body clip, because it is read without a check.
        SetMatchWinAnimationName(actionPackData.uniqueWinAnimation.bodyAnimation.name);
    }

    /// <summary>
    /// Written only through SetMatchWinAnimationName, which LoadActionPack calls and other code may
    /// also call.
    /// </summary>
    public string MatchWinAnimationName { get; private set; }

    public void SetMatchWinAnimationName(string clipName)
    {
        MatchWinAnimationName = clipName;
    }
}
