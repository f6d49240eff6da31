/*
 * Builds and serves per-clip tuning data for a character's animations, keyed by the exact clip
 * name. Initialize or AddClipData runs each name through five fixed string switches (playback
 * speed, hit time, ball offset, look-at flag and racket group) and stores the five results
 * together in one shared dictionary. GetClipData and AdjustClipSpeed only read that dictionary, so
 * a clip must be registered before either sees it. GetAnimationMovementData stands apart: on every
 * call it builds fresh arrays of timed movement entries from its own switch, using the transforms
 * that Start caches from components on the same GameObject. Any name missing from a switch falls
 * to that switch's default, so unknown clips still register without error.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Start expects CharacterBody and TargetedMovement components on the same GameObject. The
/// transform fields stay null until Start has run, so movement data requested earlier is built with
/// null transforms.
/// </summary>
public class AnimationAdjust : MonoBehaviour
{
    /// <summary>
    /// Cached in Start and passed as the first constructor argument to every movement object that
    /// GetAnimationMovementData creates.
    /// </summary>
    private Transform thisTransform;
    /// <summary>
    /// Left and right toe transforms are copied from CharacterBody in Start.
    /// GetAnimationMovementData passes them to AnimationPivotMovement, and the copies keep whatever
    /// CharacterBody held at Start time.
    /// </summary>
    Transform LeftToe;
    Transform RightToe;
    TargetedMovement targetedMovementScript;
    Transform pivot;

    Vector3 previousPosition;
    bool isAdjusting;
    
    /// <summary>
    /// One entry per clip name, filled only by Initialize and AddClipData and read by GetClipData
    /// and AdjustClipSpeed. Lookups use exact, case-sensitive string keys. The capacity of 100 only
    /// pre-sizes the table, and it grows if more clips are added.
    /// </summary>
    Dictionary<string, AnimationClipAdjustments> animationClipsData = new  Dictionary<string, AnimationClipAdjustments>(100);

    /// <summary>
    /// A value type, so GetClipData and the dictionary indexer hand out copies. Changing a field on
    /// a returned value leaves the stored entry unchanged; to change it, write the whole struct
    /// back under its key.
    /// </summary>
    public struct AnimationClipAdjustments
    {
        /// <summary>
        /// Comes from GetClipSpeed and so is 1.2 or 1 for a registered clip. Only the zeroed struct
        /// from a failed lookup in GetClipData carries 0.
        /// </summary>
        public float clipSpeed;
        /// <summary>
        /// Comes from GetHitBallNormalizedTime. It is 0 for every name that method does not list,
        /// and every value it does list lies between 0.12 and 0.71, so 0 here marks an unlisted
        /// clip.
        /// </summary>
        public float normalizedHitTime;
        /// <summary>
        /// Comes from GetBallPositionOffset and is the zero vector for unlisted names. A clip can
        /// have a nonzero hit time and still a zero offset: "serve_high" gets 0.2 and zero.
        /// </summary>
        public Vector3 ballPositionOffset;
        /// <summary>
        /// True for every registered clip that GetLookAtBall does not list. A failed lookup in
        /// GetClipData returns false instead, because that is the default for bool.
        /// </summary>
        public bool lookAtBall;
        public CharacterPartController.RacketGroup racketGroup;
    }

    /// <summary>
    /// Returns the live dictionary itself, not a copy. Entries that callers add or remove through
    /// it are seen by GetClipData and AdjustClipSpeed, and duplicate names added here later make
    /// Initialize or AddClipData throw.
    /// </summary>
    public Dictionary<string, AnimationClipAdjustments> AnimationClipsData
    {
        get
        {
            return animationClipsData;
        }
    }

    /// <summary>
    /// Caches the transforms that the rest of the class passes on. It must run before
    /// GetAnimationMovementData, otherwise that method builds its movement objects with null
    /// transform arguments.
    /// </summary>
    private void Start()
    {
        thisTransform = transform;
      
        // pivot and thisTransform end up as the same Transform, so the stored start position is
        // the character's own world position at Start.
        pivot = transform;
        previousPosition = pivot.position;
        // GetComponent runs once per toe. If CharacterBody is missing it returns null, the member
        // access throws, and the remaining assignments in Start never run.
        LeftToe = this.GetComponent<CharacterBody>().LeftToe;
        RightToe = this.GetComponent<CharacterBody>().RightToe;
        targetedMovementScript = this.GetComponent<TargetedMovement>();
    }

    /// <summary>
    /// Registers one entry for every AnimationState on the given Animation, deriving each field
    /// from the state's name alone. Two states with the same name, or a second call with the same
    /// Animation, hit the duplicate-key rule below.
    /// </summary>
    public void Initialize(Animation animation)
    {
        AnimationClipAdjustments animationClipAdjustments;
        string clipName;
        // Enumerating an Animation yields its AnimationState objects. The state's name is the key,
        // so clips must already be added to the component under the names the switches expect.
        foreach(AnimationState clip in animation)
        {
            clipName = clip.name;
            // A new struct per clip keeps each stored entry independent. The five fields are
            // always filled here, so the default values of a bare struct never reach the
            // dictionary through this path.
            animationClipAdjustments = new AnimationClipAdjustments();

            animationClipAdjustments.clipSpeed              = GetClipSpeed(clipName);
            animationClipAdjustments.normalizedHitTime      = GetHitBallNormalizedTime(clipName);
            animationClipAdjustments.ballPositionOffset     = GetBallPositionOffset(clipName);
            animationClipAdjustments.lookAtBall             = GetLookAtBall(clipName);
            animationClipAdjustments.racketGroup            = GetRacketGroup(clipName);
            // Dictionary.Add throws ArgumentException if the name is already present. The loop
            // then stops, and entries added before that point stay in the dictionary.
            animationClipsData.Add(clipName, animationClipAdjustments);
        }
        
    }

    /// <summary>
    /// Does the same five lookups as Initialize but takes clip assets instead of animation states.
    /// The data depends only on the name, so the same clip gets identical values through either
    /// path. Registering a name that either method has already stored throws on Add.
    /// </summary>
    public void AddClipData(AnimationClip[] clips)
    {
        AnimationClipAdjustments animationClipAdjustments;
        string clipName;
        foreach(AnimationClip clip in clips)
        {
            // Uses the asset name as the key. AdjustClipSpeed later looks states up by state name,
            // so the two names must match for the entry to be found.
            clipName = clip.name;
            animationClipAdjustments = new AnimationClipAdjustments();

            animationClipAdjustments.clipSpeed              = GetClipSpeed(clipName);
            animationClipAdjustments.normalizedHitTime      = GetHitBallNormalizedTime(clipName);
            animationClipAdjustments.ballPositionOffset     = GetBallPositionOffset(clipName);
            animationClipAdjustments.lookAtBall             = GetLookAtBall(clipName);
            animationClipAdjustments.racketGroup            = GetRacketGroup(clipName);
            animationClipsData.Add(clipName, animationClipAdjustments);
        }
    }

    /// <summary>
    /// Returns the stored data for a name, or a zeroed struct when the name is unknown. For
    /// example, "serve_high" yields speed 1.2, hit time 0.2, zero offset, lookAtBall false and
    /// Racket_Hand_Group. An unknown name yields speed 0 and lookAtBall false, which differs from
    /// the per-name defaults of 1 and true.
    /// </summary>
    public AnimationClipAdjustments GetClipData(string clipName)
    {
        AnimationClipAdjustments animationClipAdjustments = new AnimationClipAdjustments();
        // TryGetValue always writes its out parameter, and on a miss it writes the default struct,
        // so the value created on the line above never survives. No exception is raised for a
        // missing name; a null name does throw ArgumentNullException.
        animationClipsData.TryGetValue(clipName, out animationClipAdjustments);
        return animationClipAdjustments;
    }

    /// <summary>
    /// Pushes each registered speed onto the matching AnimationState. For example, a state named
    /// "jump_smash_extra" is set to 1.2 and "idle_pose_01" to 1. Every state on the Animation must
    /// be registered first.
    /// </summary>
    public void AdjustClipSpeed(Animation animation)
    {
        AnimationClipAdjustments animationClipAdjustments;
        foreach (AnimationState clip in animation)
        {
            // The dictionary indexer throws KeyNotFoundException for any state name not
            // registered. States earlier in the enumeration have already had their speed set when
            // that happens.
            animationClipAdjustments = animationClipsData[clip.name];
            clip.speed = animationClipAdjustments.clipSpeed;
        }
    }

    /// <summary>
    /// Maps a clip name to its playback speed: 1.2 for the listed names and 1 for everything else.
    /// Matching is exact, so a name that differs only in case gets 1.
    /// </summary>
    float GetClipSpeed(string clipName)
    {
        float clipSpeed = 1f;

        switch (clipName)
        {
            case "bendsave_high_backhand_extra":
            case "bendsave_high_forehand_extra":
            case "bendsave_high_middle_extra":
            case "bendsave_backhand_extra":
            case "bendsave_forehand_extra":
            case "bendsave_middle_extra":
            case "failsave_01_backhand_added":
            case "failsave_01_forehand_added":
            case "failsave_01_middle_added":
            case "failsave_02_backhand_added":
            case "failsave_02_forehand_added":
            case "flappingsave_backhand":
            case "flappingsave_forehand":
            case "flappingsave_backhand_extra":
            case "flappingsave_forehand_extra":
            case "net_play_backhand_extra":
            case "net_play_forehand_extra":
            case "net_smash_backhand_extra":
            case "net_smash_forehand_extra":
            case "normal_shot_backhand_extra":
            case "normal_shot_forehand_extra":
            case "serve_high":
            case "serve_low":
            case "jump_dropshot_extra":
            case "jump_smash_extra":
            case "overhead_fast_clear_shot_extra":
            case "overhead_slow_clear_shot_extra":
            case "overhead_backhand_fast_clear_shot_extra":
            case "overhead_backhand_slow_clear_shot_extra":
            case "overhead_forehand_fast_clear_shot_extra":
            case "overhead_forehand_slow_clear_shot_extra":
            case "backhand_shots_extra":
            case "backhand_smash_extra":
                // Shared by every listed name. "serve_low" and "failsave_02_forehand_added" both
                // resolve here to 1.2, while "fastsmash", which is not listed, keeps 1.
                clipSpeed = 1.2f;
                break;
            default:
                clipSpeed = 1f;
                break;
        }

        return clipSpeed;
    }
    /// <summary>
    /// Maps a clip name to a fixed fraction stored as normalizedHitTime. Names not in the table
    /// return 0. For example, "overhead_backright45_clear_2step" returns 0.71, the largest value,
    /// and "counter_front_01" returns 0.12, the smallest.
    /// </summary>
    float GetHitBallNormalizedTime(string clipName)
    {
        float hitBallNormalizedTime = 0f;

        switch (clipName)
        {
            // Stacked case labels share one value: both serve clips get 0.2. Give either its own
            // value by splitting the label off with its own assignment and break.
            case "serve_high":
            case "serve_low":
                hitBallNormalizedTime = 0.2f;
                break;
            case "flappingsave_backhand":
                hitBallNormalizedTime = 0.21f;
                break;
            case "flappingsave_forehand":
                hitBallNormalizedTime = 0.24f;
                break;
            case "flappingsave_backhand_extra":
                hitBallNormalizedTime = 0.21f;
                break;
            case "flappingsave_forehand_extra":
                hitBallNormalizedTime = 0.22f;
                break;
            case "normal_shot_forehand_extra":
                hitBallNormalizedTime = 0.3f;
                break;
            case "normal_shot_backhand_extra":
                hitBallNormalizedTime = 0.45f;
                break;
            case "bendsave_backhand_extra":
            case "bendsave_forehand_extra":
            case "bendsave_high_backhand_extra":
            case "bendsave_high_forehand_extra":
                hitBallNormalizedTime = 0.45f;
                break;
            case "bendsave_middle_extra":
                hitBallNormalizedTime = 0.18f;
                break;
            case "bendsave_high_middle_extra":
                hitBallNormalizedTime = 0.23f;
                break;
            case "net_play_forehand_extra":
                hitBallNormalizedTime = 0.42f;
                break;
            case "net_play_backhand_extra":
                hitBallNormalizedTime = 0.4f;
                break;
            case "net_smash_forehand_extra":
                hitBallNormalizedTime = 0.18f;
                break;
            case "net_smash_backhand_extra":
                hitBallNormalizedTime = 0.2f;
                break;
            case "overhead_slow_clear_shot_extra":
                hitBallNormalizedTime = 0.48f;
                break;
            case "overhead_fast_clear_shot_extra":
                hitBallNormalizedTime = 0.42f;
                break;
            case "overhead_backhand_slow_clear_shot_extra":
                hitBallNormalizedTime = 0.41f;
                break;
            case "overhead_backhand_fast_clear_shot_extra":
                hitBallNormalizedTime = 0.36f;
                break;
            case "overhead_forehand_slow_clear_shot_extra":
                hitBallNormalizedTime = 0.45f;
                break;
            case "overhead_forehand_fast_clear_shot_extra":
                hitBallNormalizedTime = 0.38f;
                break;
            case "jump_smash_extra":
            case "jump_dropshot_extra":
                hitBallNormalizedTime = 0.45f;
                break;
            case "backhand_shots_extra":
            case "backhand_smash_extra":
                hitBallNormalizedTime = 0.3f;
                break;
            case "counter_back_01":
                hitBallNormalizedTime = 0.16f;
                break;
            case "counter_back_02":
                hitBallNormalizedTime = 0.2f;
                break;
            case "counter_back_03":
                hitBallNormalizedTime = 0.18f;
                break;
            case "counter_backhand_01":
                hitBallNormalizedTime = 0.21f;
                break;
            case "counter_backhand_02":
                hitBallNormalizedTime = 0.17f;
                break;
            case "counter_backhand_03":
                hitBallNormalizedTime = 0.23f;
                break;
            case "counter_forehand_01":
                hitBallNormalizedTime = 0.15f;
                break;
            case "counter_forehand_02":
                hitBallNormalizedTime = 0.15f;
                break;
            case "counter_forehand_03":
                hitBallNormalizedTime = 0.18f;
                break;
            case "counter_front_01":
                hitBallNormalizedTime = 0.12f;
                break;
            case "counter_front_02":
                hitBallNormalizedTime = 0.2f;
                break;
            case "backhand_high":
                hitBallNormalizedTime = 0.4f;
                break;
            case "backhand_mid":
                hitBallNormalizedTime = 0.41f;
                break;
            case "backhand_low":
                hitBallNormalizedTime = 0.43f;
                break;
            case "overhead_back_clear02":
                hitBallNormalizedTime = 0.35f;
                break;
            case "overhead_back_clear03":
                hitBallNormalizedTime = 0.46f;
                break;
            case "overhead_back_clear04":
                hitBallNormalizedTime = 0.48f;
                break;
            case "overhead_back_smash02":
                hitBallNormalizedTime = 0.34f;
                break;
            case "overhead_back_smash03":
                hitBallNormalizedTime = 0.45f;
                break;
            // This clip has a hit time and a ball offset but no case in GetAnimationMovementData,
            // so its movement data is null.
            case "bendsave_front_lowhit_normal":
                hitBallNormalizedTime = 0.295f;
                break;
            case "bendsave_front_midhit_normal":
                hitBallNormalizedTime = 0.427f;
                break;
            case "side_right_lowhit_normal":
                hitBallNormalizedTime = 0.44f;
                break;
            case "overhead_backleft45_clear_2step":
                hitBallNormalizedTime = 0.58f;
                break;
            case "overhead_backleft45_clear_1step":
                hitBallNormalizedTime = 0.47f;
                break;
            case "overhead_backleft45_clear":
                hitBallNormalizedTime = 0.37f;
                break;
            case "overhead_backright45_clear_2step":
                hitBallNormalizedTime = 0.71f;
                break;
            case "overhead_backright45_clear_1step":
                hitBallNormalizedTime = 0.41f;
                break;
            case "overhead_backright45_clear":
                hitBallNormalizedTime = 0.39f;
                break;
            case "overhead_backleft30_clear_2step":
                hitBallNormalizedTime = 0.55f;
                break;
            case "overhead_backright30_clear_2step":
                hitBallNormalizedTime = 0.56f;
                break;
            case "overhead_backleft60_clear_2step":
                hitBallNormalizedTime = 0.58f;
                break;
            case "overhead_backright60_clear_2step":
                hitBallNormalizedTime = 0.71f;
                break;
            case "overhead_right90_clear_2step":
                hitBallNormalizedTime = 0.51f;
                break;
            case "overhead_right90_clear_1step":
                hitBallNormalizedTime = 0.37f;
                break;
            case "overhead_right90_clear":
                hitBallNormalizedTime = 0.34f;
                break;
            case "overhead_left90_clear_2step":
                hitBallNormalizedTime = 0.46f;
                break;
            case "overhead_left90_clear_1step":
                hitBallNormalizedTime = 0.37f;
                break;
            case "overhead_left90_clear":
                hitBallNormalizedTime = 0.32f;
                break;
            case "net_smash_forehand_front_1step":
                hitBallNormalizedTime = 0.37f;
                break;
            case "net_smash_forehand_frontright45_1step":
                hitBallNormalizedTime = 0.34f;
                break;
            case "net_smash_forehand_frontleft45_1step":
                hitBallNormalizedTime = 0.31f;
                break;
            case "net_smash_forehand_front_2steps":
                hitBallNormalizedTime = 0.44f;
                break;
            case "net_smash_forehand_frontleft45":
                hitBallNormalizedTime = 0.31f;
                break;
            case "net_smash_forehand_frontleft45_2steps":
                hitBallNormalizedTime = 0.42f;
                break;
            case "net_smash_forehand_frontleft60_2steps":
                hitBallNormalizedTime = 0.42f;
                break;
            case "net_smash_forehand_frontleft30_2steps":
                hitBallNormalizedTime = 0.43f;
                break;
            case "net_smash_forehand_frontright45":
                hitBallNormalizedTime = 0.29f;
                break;
            case "net_smash_forehand_frontright45_2steps":
                hitBallNormalizedTime = 0.45f;
                break;
            case "net_smash_forehand_frontright30_2steps":
                hitBallNormalizedTime = 0.39f;
                break;
            case "net_smash_forehand_frontright60_2steps":
                hitBallNormalizedTime = 0.47f;
                break;
            case "bendsave_backhand_trick":
                hitBallNormalizedTime = 0.46f;
                break;
            case "bendsave_forehand_trick":
                hitBallNormalizedTime = 0.46f;
                break;
            case "defend_I_trick":
                hitBallNormalizedTime = 0.39f;
                break;
            case "defend_II_trick":
                hitBallNormalizedTime = 0.33f;
                break;
            case "dropshot_trick":
                hitBallNormalizedTime = 0.46f;
                break;
            case "fastsmash":
                hitBallNormalizedTime = 0.39f;
                break;
            // Default case
            default:
                // Unlisted names, including the failsave and celebration clips, get 0. No listed
                // clip uses 0, so callers can treat 0 as "no hit time".
                hitBallNormalizedTime = 0f;
                break;
        }

        return hitBallNormalizedTime;
    }
    /// <summary>
    /// Maps a clip name to a fixed Vector3 stored as ballPositionOffset. Names outside the table
    /// return the zero vector. The values are constants and are not scaled or rotated here.
    /// </summary>
    Vector3 GetBallPositionOffset(string clipName)
    {
        Vector3 ballPositionOffset = Vector3.zero;
        switch (clipName)
        {
            case "flappingsave_forehand":
                // Example: a clip registered as "flappingsave_forehand" stores (1.459, 0.480,
                // 0.575) along with hit time 0.24 and speed 1.2.
                ballPositionOffset = new Vector3(1.459f, 0.480f, 0.575f);
                break;
            case "flappingsave_backhand":
                ballPositionOffset = new Vector3(-1.263f, 0.480f, 0.873f);
                break;
            case "flappingsave_forehand_extra":
                ballPositionOffset = new Vector3(2.656f, 0.490f, 0.373f);
                break;
            case "flappingsave_backhand_extra":
                ballPositionOffset = new Vector3(-2.627f, 0.491f, 0.713f);
                break;
            case "normal_shot_forehand_extra":
                ballPositionOffset = new Vector3(1.859f, 0.533f, 0.426f);
                break;
            case "normal_shot_backhand_extra":
                ballPositionOffset = new Vector3(-1.967f, 0.708f, 0.250f);
                break;
            case "bendsave_forehand_extra":
                ballPositionOffset = new Vector3(1.515f, 0.382f, 1.285f);
                break;
            case "bendsave_backhand_extra":
                ballPositionOffset = new Vector3(-1.301f, 0.532f, 1.685f);
                break;
            case "bendsave_middle_extra":
                ballPositionOffset = new Vector3(-0.266f, 0.891f, 0.020f);
                break;
            case "bendsave_high_forehand_extra":
                ballPositionOffset = new Vector3(1.510f, 0.596f, 1.262f);
                break;
            case "bendsave_high_backhand_extra":
                ballPositionOffset = new Vector3(-1.345f, 0.608f, 1.685f);
                break;
            case "bendsave_high_middle_extra":
                ballPositionOffset = new Vector3(-0.104f, 1.150f, 0.084f);
                break;
            case "net_play_forehand_extra":
                ballPositionOffset = new Vector3(1.004f, 1.076f, 1.716f);
                break;
            case "net_play_backhand_extra":
                ballPositionOffset = new Vector3(-0.961f, 0.999f, 1.782f);
                break;
            case "net_smash_forehand_extra":
                ballPositionOffset = new Vector3(0.266f, 1.932f, 1.677f);
                break;
            case "net_smash_backhand_extra":
                ballPositionOffset = new Vector3(-0.259f, 1.932f, 1.805f);
                break;
            case "jump_smash_extra":
                ballPositionOffset = new Vector3(-0.037f, 3.116f, -0.152f);
                break;
            case "jump_dropshot_extra":
                ballPositionOffset = new Vector3(0.050f, 3.084f, -0.152f);
                break;
            case "backhand_shots_extra":
                ballPositionOffset = new Vector3(-1.044f, 2.264f, -0.515f);
                break;
            case "backhand_smash_extra":
                ballPositionOffset = new Vector3(-1.169f, 2.154f, -0.387f);
                break;
            case "overhead_slow_clear_shot_extra":
                ballPositionOffset = new Vector3(-0.284f, 2.441f, 0.074f);
                break;
            case "overhead_fast_clear_shot_extra":
                ballPositionOffset = new Vector3(-0.114f, 2.763f, -0.016f);
                break;
            case "overhead_backhand_slow_clear_shot_extra":
                ballPositionOffset = new Vector3(-1.824f, 1.911f, -1.252f);
                break;
            case "overhead_backhand_fast_clear_shot_extra":
                ballPositionOffset = new Vector3(-1.824f, 1.938f, -1.187f);
                break;
            case "overhead_forehand_slow_clear_shot_extra":
                ballPositionOffset = new Vector3(2.152f, 1.844f, -1.196f);
                break;
            case "overhead_forehand_fast_clear_shot_extra":
                ballPositionOffset = new Vector3(2.152f, 1.734f, -0.904f);
                break;
            case "counter_back_01":
                ballPositionOffset = new Vector3(-0.185f, 0.727f, -0.159f);
                break;
            case "counter_back_02":
                ballPositionOffset = new Vector3(-0.100f, 1.495f, -0.167f);
                break;
            case "counter_back_03":
                ballPositionOffset = new Vector3(0.000f, 0.335f, -0.194f);
                break;
            case "counter_backhand_01":
                ballPositionOffset = new Vector3(-0.334f, 1.636f, 0.008f);
                break;
            case "counter_backhand_02":
                ballPositionOffset = new Vector3(-0.762f, 0.631f, 0.656f);
                break;
            case "counter_backhand_03":
                ballPositionOffset = new Vector3(-0.118f, 0.692f, 0.765f);
                break;
            case "counter_forehand_01":
                ballPositionOffset = new Vector3(0.355f, 0.495f, 0.191f);
                break;
            case "counter_forehand_02":
                ballPositionOffset = new Vector3(0.169f, 0.866f, -0.203f);
                break;
            case "counter_forehand_03":
                ballPositionOffset = new Vector3(0.188f, 1.023f, -0.805f);
                break;
            case "counter_front_01":
                // This x component carries four decimal places while its neighbours carry three.
                // The value is stored as written.
                ballPositionOffset = new Vector3(0.1523f, 2.072f, 0.426f);
                break;
            case "counter_front_02":
                ballPositionOffset = new Vector3(-0.081f, 1.871f, 0.472f);
                break;
            case "backhand_high":
                ballPositionOffset = new Vector3(-1.419f, 2.425f, -0.282f);
                break;
            case "backhand_mid":
                ballPositionOffset = new Vector3(-1.721f, 1.995f, -0.451f);
                break;
            case "backhand_low":
                ballPositionOffset = new Vector3(-2.325f, 0.236f, 0.231f);
                break;
            case "overhead_back_clear02":
                ballPositionOffset = new Vector3(0.367f, 2.615f, -1.569f);
                break;
            case "overhead_back_clear03":
                ballPositionOffset = new Vector3(0.343f, 2.666f, -1.683f);
                break;
            case "overhead_back_clear04":
                ballPositionOffset = new Vector3(0.462f, 2.292f, -2.174f);
                break;
            case "overhead_back_smash02":
                ballPositionOffset = new Vector3(-0.167f, 2.534f, -0.800f);
                break;
            case "overhead_back_smash03":
                ballPositionOffset = new Vector3(-0.075f, 3.021f, -1.592f);
                break;
            case "bendsave_front_lowhit_normal":
                ballPositionOffset = new Vector3(-0.278f, 0.350f, 1.884f);
                break;
            case "bendsave_front_midhit_normal":
                ballPositionOffset = new Vector3(-0.552f, 0.994f, 1.083f);
                break;
            case "side_right_lowhit_normal":
                ballPositionOffset = new Vector3(2.196f, 0.559f, 0.296f);
                break;
            case "overhead_backleft45_clear_2step":
                ballPositionOffset = new Vector3(-3.690f, 2.610f, -2.750f);
                break;
            case "overhead_backleft45_clear_1step":
                ballPositionOffset = new Vector3(-1.430f, 2.600f, -1.700f);
                break;
            case "overhead_backleft45_clear":
                ballPositionOffset = new Vector3(-0.99f, 2.53f, -0.930f);
                break;
            case "overhead_backright45_clear_2step":
                ballPositionOffset = new Vector3(3.63f, 2.35f, -2.55f);
                break;
            case "overhead_backright45_clear_1step":
                ballPositionOffset = new Vector3(0.95f, 2.61f, -1.37f);
                break;
            case "overhead_backright45_clear":
                ballPositionOffset = new Vector3(1.05f, 2.52f, -0.86f);
                break;
            case "overhead_backleft30_clear_2step":
                ballPositionOffset = new Vector3(-1.88f, 2.61f, -2.36f);
                break;
            case "overhead_backright30_clear_2step":
                ballPositionOffset = new Vector3(1.57f, 2.66f, -2.08f);
                break;
            case "overhead_backleft60_clear_2step":
                ballPositionOffset = new Vector3(-3.82f, 2.6f, -2.03f);
                break;
            case "overhead_backright60_clear_2step":
                ballPositionOffset = new Vector3(3.89f, 2.36f, -2.02f);
                break;
            case "overhead_right90_clear_2step":
                ballPositionOffset = new Vector3(3.13f, 3f, -0.26f);
                break;
            case "overhead_right90_clear_1step":
                ballPositionOffset = new Vector3(1.3f, 3.04f, -0.22f);
                break;
            case "overhead_right90_clear":
                ballPositionOffset = new Vector3(0.53f, 3.04f, -0.14f);
                break;
            case "overhead_left90_clear_2step":
                ballPositionOffset = new Vector3(-3.12f, 2.89f, -0.21f);
                break;
            case "overhead_left90_clear_1step":
                ballPositionOffset = new Vector3(-1.68f, 2.83f, -0.35f);
                break;
            case "overhead_left90_clear":
                ballPositionOffset = new Vector3(-0.97f, 2.8f, -0.13f);
                break;
            case "net_smash_forehand_front_1step":
                ballPositionOffset = new Vector3(0f, 2.23f, 2.52f);
                break;
            case "net_smash_forehand_frontright45_1step":
                ballPositionOffset = new Vector3(1.47f, 2.63f, 1.27f);
                break;
            case "net_smash_forehand_frontleft45_1step":
                ballPositionOffset = new Vector3(-1.71f, 2.65f, 1.41f);
                break;
            case "net_smash_forehand_front_2steps":
                ballPositionOffset = new Vector3(0f, 2.15f, 4.23f);
                break;
            case "net_smash_forehand_frontleft45":
                ballPositionOffset = new Vector3(-1.47f, 2.64f, 0.87f);
                break;
            case "net_smash_forehand_frontleft45_2steps":
                ballPositionOffset = new Vector3(-3.26f, 2.63f, 3.92f);
                break;
            case "net_smash_forehand_frontleft60_2steps":
                ballPositionOffset = new Vector3(-3.44f, 2.58f, 2.36f);
                break;
            case "net_smash_forehand_frontleft30_2steps":
                ballPositionOffset = new Vector3(-1.64f, 2.57f, 3.58f);
                break;
            case "net_smash_forehand_frontright45":
                ballPositionOffset = new Vector3(1.06f, 2.61f, 0.5f);
                break;
            case "net_smash_forehand_frontright45_2steps":
                ballPositionOffset = new Vector3(3.41f, 2.62f, 3.53f);
                break;
            case "net_smash_forehand_frontright30_2steps":
                ballPositionOffset = new Vector3(1.76f, 2.65f, 3.25f);
                break;
            case "net_smash_forehand_frontright60_2steps":
                ballPositionOffset = new Vector3(3.22f, 2.64f, 2.09f);
                break;
            case "bendsave_backhand_trick":
                ballPositionOffset = new Vector3(-1.73f, 0.52f, 1.87f);
                break;
            case "bendsave_forehand_trick":
                ballPositionOffset = new Vector3(-1.63f, 0.54f, 2.14f);
                break;
            case "defend_I_trick":
                ballPositionOffset = new Vector3(0.59f, 1.06f, -0.69f);
                break;
            case "defend_II_trick":
                ballPositionOffset = new Vector3(-0.06f, 1.75f, -1.58f);
                break;
            case "dropshot_trick":
                ballPositionOffset = new Vector3(-1.12f, 2.58f, -1.72f);
                break;
            case "fastsmash":
                ballPositionOffset = new Vector3(-1.42f, 2.66f, -0.67f);
                break;
            // Default case
            default:
                // Same value as the initializer above. Unlisted names such as "serve_high" or the
                // failsave clips get the zero vector even when they have a nonzero speed or hit
                // time.
                ballPositionOffset = new Vector3(0f, 0f, 0f);
                break;
        }
        return ballPositionOffset;
    }
    /// <summary>
    /// Returns false for the listed names, which include the serves, failsaves, rests, injuries and
    /// every win, lose and award clip, and true for all others. Example: "serve_low" gives false
    /// and "fastsmash" gives true.
    /// </summary>
    bool GetLookAtBall(string clipName)
    {
        bool lookAtBall = true;

        switch (clipName)
        {
            case "failsave_01_backhand_added":
            case "failsave_01_forehand_added":
            case "failsave_01_middle_added":
            case "failsave_02_backhand_added":
            case "failsave_02_forehand_added":
            case "game_lose_01":
            case "game_lose_02":
            case "game_win_01":
            case "game_win_02":
            case "game_win_03":
            case "game_win_04":
            case "get_award_bwf":
            case "get_award_olympic":
            case "get_award_thomas":
            case "match_lose_01":
            case "match_lose_02":
            case "match_lose_03":
            case "match_lose_04":
            case "leeshongwai_match_win":
            case "lindon_match_win":
            case "other_match_win_01":
            case "other_match_win_02":
            case "other_match_win_03":
            case "other_match_win_04":
            case "other_match_win_05":
            case "other_match_win_06":
            case "point_lose_01":
            case "point_lose_02":
            case "point_win_01":
            case "point_win_02":
            case "point_win_03":
            case "serve_high":
            case "serve_low":
            case "rest_01":
            case "rest_02":
            case "general_injury_01":
            case "general_injury_02":
            case "general_injury_cure":
            case "new_win_moves":
            case "new_lose_moves":
            case "taurek_game_winning_moves":
            case "santos_game_winning_moves":
            case "kash_game_winning_moves":
            case "huyen_game_winning_moves":
            case "takeshi_game_winning_moves":
            case "chang_loong_game_winning_moves":
            case "lindon_game_winning_moves":
            case "leeshongwai_game_winning_moves":
            case "mars_game_winning_moves":
            case "jongken_game_winning_moves":
            case "jorkenfen_game_winning_moves":
            case "mingyuen_game_winning_moves":
            case "poonsat_game_winning_moves":
            case "terrence_game_winning_moves":
            case "rajifyusof_game_winning_moves":
            case "petegater_game_winning_moves":
            case "pirate_game_winning_moves":
            case "superhero_game_winning_moves":
            case "pharaoh_game_winning_moves":
            case "astronaut_game_winning_moves":
            case "robot_game_winning_moves":
            case "skeleton_game_winning_moves":
            case "ninja_game_winning_moves":
            case "cowboy_game_winning_moves":
            case "yuenyi_game_winning_moves":
            case "panjinbin_game_winning_moves":
            case "muidsudiman_game_winning_moves":
            case "ramlee_game_winning_moves":
            case "fankingkee_game_winning_moves":
            case "michaelforest_game_winning_moves":
            case "wancheehui_game_winning_moves":
            case "ongewehock_game_winning_moves":
                // The one shared result for the whole list. Adding a new celebration clip means
                // adding its exact name here, or it defaults to true.
                lookAtBall = false;
                break;
            // Default case
            default:
                lookAtBall = true;
                break;
        }
        return lookAtBall;
    }

    /// <summary>
    /// Sorts a clip name into one of three RacketGroup values. Racket_Main_Group is both the
    /// initial value and the default, so only names listed under the hand group or the none group
    /// change the result.
    /// </summary>
    CharacterPartController.RacketGroup GetRacketGroup(string clipName)
    {
        CharacterPartController.RacketGroup racketGroup = CharacterPartController.RacketGroup.Racket_Main_Group;
        switch (clipName)
        {
            // Hand Group
            case "idle_pose_01":
            case "idle_pose_02":
            // The hand group takes idle, footwork, shot, save, counter, serve, point and game
            // result clips alike. A name in this list must not also appear under another label in
            // this switch, because C# rejects duplicate case labels.
            case "footworks_back_walk_loop":
            case "footworks_front_walk_loop":
            case "footworks_back_shuffle_fix_loop":
            case "footworks_front_shuffle_loop":
            case "footworks_left_shuffle_loop":
            case "footworks_right_shuffle_loop":
            case "addon_footwalk_front_left_loop":
            case "addon_footwalk_front_right_loop":
            case "addon_footwalk_back_left_loop":
            case "addon_footwalk_back_right_loop":
            case "catch_idle_01":
            case "catch_idle_02":
            case "catch_idle_03":
            case "overhead_fast_clear_shot_extra":
            case "overhead_slow_clear_shot_extra":
            case "overhead_backhand_fast_clear_shot_extra":
            case "overhead_backhand_slow_clear_shot_extra":
            case "overhead_forehand_fast_clear_shot_extra":
            case "overhead_forehand_slow_clear_shot_extra":
            case "backhand_shots_extra":
            case "backhand_smash_extra":
            case "net_play_forehand_extra":
            case "net_play_backhand_extra":
            case "net_smash_forehand_extra":
            case "net_smash_backhand_extra":
            case "bendsave_forehand_extra":
            case "bendsave_backhand_extra":
            case "bendsave_middle_extra":
            case "bendsave_high_forehand_extra":
            case "bendsave_high_backhand_extra":
            case "bendsave_high_middle_extra":
            case "failsave_01_forehand_added":
            case "failsave_01_backhand_added":
            case "failsave_01_middle_added":
            case "failsave_02_forehand_added":
            case "failsave_02_backhand_added":
            case "normal_shot_forehand_extra":
            case "normal_shot_backhand_extra":
            case "flappingsave_forehand":
            case "flappingsave_backhand":
            case "flappingsave_forehand_extra":
            case "flappingsave_backhand_extra":
            case "jump_dropshot_extra":
            case "jump_smash_extra":
            case "serve_high":
            case "serve_low":
            case "serve_idle":
            case "counter_back_01":
            case "counter_back_02":
            case "counter_back_03":
            case "counter_front_01":
            case "counter_front_02":
            case "counter_backhand_01":
            case "counter_backhand_02":
            case "counter_backhand_03":
            case "counter_forehand_01":
            case "counter_forehand_02":
            case "counter_forehand_03":
            case "point_lose_01":
            case "point_lose_02":
            case "point_win_01":
            case "point_win_02":
            case "point_win_03":
            case "leeshongwai_match_win":
            case "lindon_match_win":
            case "other_match_win_01":
            case "other_match_win_02":
            case "other_match_win_03":
            case "other_match_win_04":
            case "other_match_win_05":
            case "other_match_win_06":
            case "match_lose_01":
            case "match_lose_02":
            case "match_lose_03":
            case "match_lose_04":
            case "game_lose_01":
            case "game_lose_02":
            case "game_win_01":
            case "game_win_02":
            case "game_win_03":
            case "game_win_04":
            case "walk_in":
            case "stretching":
            case "stretching_01":
            case "stretching_02":
            case "shop_idle":
            case "shop_idle_pose":
            case "general_injury_01":
            case "general_injury_02":
            case "general_injury_cure":
            case "backhand_mid":
            case "backhand_high":
            case "backhand_low":
            case "overhead_back_clear04":
            case "overhead_back_clear03":
            case "overhead_back_clear02":
            case "overhead_back_smash03":
            case "overhead_back_smash02":
            case "bendsave_front_lowhit_normal":
            case "bendsave_front_midhit_normal":
            case "side_right_lowhit_normal":
            case "footwalk_skip_frontright45_cycle":
            case "footwalk_skip_frontleft45_cycle":
            case "footwalk_skip_backleft45_cycle":
            case "footwalk_skip_backright45_cycle":
            case "footwalk_run_front_cycle":
            case "footwalk_run_rightback_cycle":
            case "footwalk_skip_front_cycle":
            case "footwalk_skip_rightback_cycle":
            case "footwalk_run_leftback_cycle":
            case "footwalk_skip_leftback_cycle":
            case "footwalk_run_frontright45_cycle":
            case "footwalk_run_frontleft45_cycle":
            case "footwalk_run_backleft45_cycle":
            case "footwalk_run_backright45_cycle":
            case "footwalk_run_left90_cycle":
            case "footwalk_run_right90_cycle":
            case "footwalk_skip_right90_cycle":
            case "footwalk_skip_left90_cycle":
                // Example: "serve_idle" and "footwalk_run_front_cycle" both resolve to
                // Racket_Hand_Group. Most clips in the other data tables, such as "fastsmash", are
                // not listed and get Racket_Main_Group.
                racketGroup = CharacterPartController.RacketGroup.Racket_Hand_Group;
                break;
            // No Group
            case "rest_01":
            case "rest_02":
            case "get_award_bwf":
            case "get_award_olympic":
            case "get_award_thomas":
            case "santos_game_winning_moves":
            case "kash_game_winning_moves":
            case "huyen_game_winning_moves":
            case "takeshi_game_winning_moves":
            case "jongken_game_winning_moves":
            case "jorkenfen_game_winning_moves":
            case "terrence_game_winning_moves":
            case "astronaut_game_winning_moves":
            case "yuenyi_game_winning_moves":
            case "michaelforest_game_winning_moves":
            case "wancheehui_game_winning_moves":
            case "ongewehock_game_winning_moves":
                // Rest, award and some per-character winning clips get None. Example: "rest_01"
                // registers with speed 1, hit time 0, zero offset, lookAtBall false and group
                // None.
                racketGroup = CharacterPartController.RacketGroup.None;
                break;
            // All Group
            case "taurek_game_winning_moves":
            case "chang_loong_game_winning_moves":
            case "lindon_game_winning_moves":
            case "mars_game_winning_moves":
            case "mingyuen_game_winning_moves":
            case "poonsat_game_winning_moves":
            case "rajifyusof_game_winning_moves":
            case "petegater_game_winning_moves":
            case "leeshongwai_game_winning_moves":
            case "pirate_game_winning_moves":
            case "superhero_game_winning_moves":
            case "pharaoh_game_winning_moves":
            case "robot_game_winning_moves":
            case "skeleton_game_winning_moves":
            case "ninja_game_winning_moves":
            case "cowboy_game_winning_moves":
            case "panjinbin_game_winning_moves":
            case "muidsudiman_game_winning_moves":
            case "ramlee_game_winning_moves":
            case "fankingkee_game_winning_moves":
                // This block assigns the same value as the default branch, so these names
                // currently behave exactly like unlisted ones. Changing their group requires
                // changing this assignment, not just moving labels.
                racketGroup = CharacterPartController.RacketGroup.Racket_Main_Group;
                break;
            // Default case
            default:
                racketGroup = CharacterPartController.RacketGroup.Racket_Main_Group;
                break;
        }
        return racketGroup;
    }


    /// <summary>
    /// Builds a new array of timed movement entries for the named clip, or returns null when the
    /// clip has no case. Each entry pairs a float with a movement object or null. In every array
    /// the first entry's float is 0 and the floats rise in order. The method allocates new objects
    /// on each call, so callers never share instances.
    /// </summary>
    public AnimationMovementData[] GetAnimationMovementData(string clipName)
    {
        // Stays null for any name without a case, and also for "defend_I_trick", whose case only
        // breaks. Callers must handle null before indexing.
        AnimationMovementData[] animationMovementData = null;

        switch (clipName)
        {
            case "bendsave_front_midhit_normal":
                // Three entries at 0, 0.55 and 0.7: a pivot on the left toe, then a pivot on the
                // right toe, then a null movement object. The toe fields are read at call time, so
                // they are null if Start has not yet run.
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationPivotMovement(thisTransform, LeftToe));

                animationMovementData[1] = new AnimationMovementData(0.55f, new AnimationPivotMovement(thisTransform, RightToe));
                animationMovementData[2] = new AnimationMovementData(0.7f, null);
                break;

            case "side_right_lowhit_normal":
                animationMovementData = new AnimationMovementData[5];
                // Five directional entries, all using axis-aligned vectors. The first and last use
                // Vector3.forward with 0 as the third argument, and the middle three use
                // Vector3.right with 1, 3 and 1, at 0.25, 0.3 and 0.4.
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, Vector3.forward, 0f));
                animationMovementData[1] = new AnimationMovementData(0.25f, new AnimationDirectionalMovement(thisTransform, Vector3.right, 1f));
                animationMovementData[2] = new AnimationMovementData(0.3f, new AnimationDirectionalMovement(thisTransform, Vector3.right, 3f));
                animationMovementData[3] = new AnimationMovementData(0.4f, new AnimationDirectionalMovement(thisTransform, Vector3.right, 1f));
                animationMovementData[4] = new AnimationMovementData(0.45f, new AnimationDirectionalMovement(thisTransform, Vector3.forward, 0f));
                break;

            case "overhead_back_clear02":
                animationMovementData = new AnimationMovementData[3];
                // Mixes the two movement kinds: a directional entry along Vector3.back with 1.5 at
                // 0, then toe pivots at 0.2 (right) and 0.5 (left).
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, Vector3.back, 1.5f));
                animationMovementData[1] = new AnimationMovementData(0.2f, new AnimationPivotMovement(thisTransform, RightToe));
                animationMovementData[2] = new AnimationMovementData(0.5f, new AnimationPivotMovement(thisTransform, LeftToe));
                break;
            case "overhead_back_clear03":
                animationMovementData = new AnimationMovementData[6];
                // The pivot here receives null as its toe argument rather than a toe transform.
                // Entry 2 further down holds a null movement object in its place.
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationPivotMovement(thisTransform, null));
                animationMovementData[1] = new AnimationMovementData(0.07f, new AnimationDirectionalMovement(thisTransform, Vector3.back, 1.5f));

                // A null movement object between two directional entries; the same 0.07, null,
                // back pattern repeats in the clear04 and smash03 cases below.
                animationMovementData[2] = new AnimationMovementData(0.18f, null);
                animationMovementData[3] = new AnimationMovementData(0.23f, new AnimationDirectionalMovement(thisTransform, Vector3.back, 1.5f));

                animationMovementData[4] = new AnimationMovementData(0.38f, new AnimationPivotMovement(thisTransform, RightToe));
                animationMovementData[5] = new AnimationMovementData(0.55f, new AnimationPivotMovement(thisTransform, LeftToe));
                break;
            case "overhead_back_clear04":
                animationMovementData = new AnimationMovementData[6];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationPivotMovement(thisTransform, null));
                animationMovementData[1] = new AnimationMovementData(0.07f, new AnimationDirectionalMovement(thisTransform, Vector3.back, 1.5f));

                animationMovementData[2] = new AnimationMovementData(0.2f, null);
                animationMovementData[3] = new AnimationMovementData(0.24f, new AnimationDirectionalMovement(thisTransform, Vector3.back, 1.5f));

                animationMovementData[4] = new AnimationMovementData(0.4f, new AnimationPivotMovement(thisTransform, RightToe));
                animationMovementData[5] = new AnimationMovementData(0.55f, new AnimationPivotMovement(thisTransform, LeftToe));
                break;

            case "overhead_back_smash02":
                animationMovementData = new AnimationMovementData[4];
                // Four entries alternating directional and pivot: back at 1.5 from 0, right toe at
                // 0.165, back at 0.5 from 0.270, left toe at 0.410.
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, Vector3.back, 1.5f));
                animationMovementData[1] = new AnimationMovementData(0.165f, new AnimationPivotMovement(thisTransform, RightToe));

                animationMovementData[2] = new AnimationMovementData(0.270f, new AnimationDirectionalMovement(thisTransform, Vector3.back, 0.5f));
                animationMovementData[3] = new AnimationMovementData(0.410f, new AnimationPivotMovement(thisTransform, LeftToe));
                break;
            case "overhead_back_smash03":
                // Seven entries, the longest array here. Its floats run 0, 0.070, 0.19, 0.23,
                // 0.27, 0.350 and 0.520, in the same rising order as every other case.
                animationMovementData = new AnimationMovementData[7];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationPivotMovement(thisTransform, null));
                animationMovementData[1] = new AnimationMovementData(0.070f, new AnimationDirectionalMovement(thisTransform, Vector3.back, 2f));

                animationMovementData[2] = new AnimationMovementData(0.19f, null);
                animationMovementData[3] = new AnimationMovementData(0.23f, new AnimationDirectionalMovement(thisTransform, Vector3.back, 0.5f));

                animationMovementData[4] = new AnimationMovementData(0.27f, new AnimationPivotMovement(thisTransform, RightToe));
                animationMovementData[5] = new AnimationMovementData(0.350f, new AnimationDirectionalMovement(thisTransform, Vector3.back, 1f));

                animationMovementData[6] = new AnimationMovementData(0.520f, new AnimationPivotMovement(thisTransform, LeftToe));
                break;

            case "overhead_backleft45_clear_2step":
                animationMovementData = new AnimationMovementData[3];
                // Direction vectors such as (-4, 0, -3) are passed unnormalized, with a length of
                // 5 here. Every direction in this method has a zero y component, so all movement
                // vectors lie in the horizontal plane.
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, new Vector3(-4f, 0f, -3f), 3f));
                animationMovementData[1] = new AnimationMovementData(0.5f, new AnimationDirectionalMovement(thisTransform, new Vector3(-4f, 0f, -1f), 2.5f));
                animationMovementData[2] = new AnimationMovementData(0.7f, null);
                break;
            case "overhead_backleft45_clear_1step":
                animationMovementData = new AnimationMovementData[3];
                // The first entry holds no movement object, and the directional step starts at
                // 0.2. The 1step and plain backleft45 variants both open with a null entry at 0.
                animationMovementData[0] = new AnimationMovementData(0f,null);
                animationMovementData[1] = new AnimationMovementData(0.2f, new AnimationDirectionalMovement(thisTransform, new Vector3(-3f, 0f, -4f), 3f));
                animationMovementData[2] = new AnimationMovementData(0.57f, null);
                break;
            case "overhead_backleft45_clear":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                animationMovementData[1] = new AnimationMovementData(0.1f, new AnimationDirectionalMovement(thisTransform, new Vector3(-1f, 0f, -0.8f), 1.5f));
                animationMovementData[2] = new AnimationMovementData(0.52f, null);
                break;


            case "overhead_backright45_clear_2step":
                animationMovementData = new AnimationMovementData[4];
                // The same (4, 0, -3) direction appears three times with 0.5, 3 and 1.5 as the
                // last argument, at 0.14 and 0.5 after the start, ending with a null entry at
                // 0.72.
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, new Vector3(4f, 0f, -3f), 0.5f));
                animationMovementData[1] = new AnimationMovementData(0.14f, new AnimationDirectionalMovement(thisTransform, new Vector3(4f, 0f, -3f), 3f));
                animationMovementData[2] = new AnimationMovementData(0.5f, new AnimationDirectionalMovement(thisTransform, new Vector3(4f, 0f, -3f), 1.5f));
                animationMovementData[3] = new AnimationMovementData(0.72f, null);
                break;
            case "overhead_backright45_clear_1step":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, new Vector3(1f, 0f, -1f), 0.5f));
                animationMovementData[1] = new AnimationMovementData(0.2f, new AnimationDirectionalMovement(thisTransform, new Vector3(3f, 0f, -4f), 3f));
                // This variant ends with a left-toe pivot instead of a null entry, as do the
                // backright30 and frontleft60 cases.
                animationMovementData[2] = new AnimationMovementData(0.55f, new AnimationPivotMovement(thisTransform, LeftToe));
                break;
            case "overhead_backright45_clear":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, new Vector3(1f, 0f, -1f), 0.5f));
                animationMovementData[1] = new AnimationMovementData(0.2f, new AnimationDirectionalMovement(thisTransform, new Vector3(4f, 0f, -3f), 1.5f));
                animationMovementData[2] = new AnimationMovementData(0.6f, null);
                break;


            case "overhead_backleft30_clear_2step":
                animationMovementData = new AnimationMovementData[3];
                // Two directional entries with different vectors, (-3, 0, -4) with 2 and then (-4,
                // 0, -2.5) with 2.5 at 0.5, followed by a null entry at 0.67.
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, new Vector3(-3f, 0f, -4f), 2f));
                animationMovementData[1] = new AnimationMovementData(0.5f, new AnimationDirectionalMovement(thisTransform, new Vector3(-4f, 0f, -2.5f), 2.5f));
                animationMovementData[2] = new AnimationMovementData(0.67f, null);
                break;
            case "overhead_backleft60_clear_2step":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, new Vector3(-4f, 0f, -2f), 3f));
                animationMovementData[1] = new AnimationMovementData(0.46f, new AnimationDirectionalMovement(thisTransform, new Vector3(-4f, 0f, -1f), 2f));
                animationMovementData[2] = new AnimationMovementData(0.7f, null);
                break;
            case "overhead_backright30_clear_2step":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, new Vector3(3f, 0f, -4f), 2f));
                animationMovementData[1] = new AnimationMovementData(0.5f, new AnimationDirectionalMovement(thisTransform, new Vector3(4f, 0f, -2.5f), 1f));
                animationMovementData[2] = new AnimationMovementData(0.65f, new AnimationPivotMovement(thisTransform, LeftToe));
                break;
            case "overhead_backright60_clear_2step":
                animationMovementData = new AnimationMovementData[4];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, new Vector3(4f, 0f, -1f), 0.5f));
                animationMovementData[1] = new AnimationMovementData(0.18f, new AnimationDirectionalMovement(thisTransform, new Vector3(4f, 0f, -2f), 3f));
                animationMovementData[2] = new AnimationMovementData(0.53f, new AnimationDirectionalMovement(thisTransform, new Vector3(4f, 0f, -2f), 1.5f));
                animationMovementData[3] = new AnimationMovementData(0.72f, null);
                break;


            case "overhead_right90_clear_2step":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                // Uses the Vector3.right unit vector instead of a custom vector; the left90 cases
                // mirror this with Vector3.left.
                animationMovementData[1] = new AnimationMovementData(0.13f, new AnimationDirectionalMovement(thisTransform, Vector3.right, 3f));
                animationMovementData[2] = new AnimationMovementData(0.58f, null);
                break;
            case "overhead_right90_clear_1step":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, Vector3.right, 1f));
                animationMovementData[1] = new AnimationMovementData(0.2f, new AnimationDirectionalMovement(thisTransform, Vector3.right, 2.5f));
                animationMovementData[2] = new AnimationMovementData(0.46f, null);
                break;
            case "overhead_right90_clear":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                animationMovementData[1] = new AnimationMovementData(0.11f, new AnimationDirectionalMovement(thisTransform, Vector3.right, 1.3f));
                animationMovementData[2] = new AnimationMovementData(0.45f, null);
                break;


            case "overhead_left90_clear_2step":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                // The directional step starts at 0.06, earlier than in the other left90 variants
                // (0.19 and 0.13).
                animationMovementData[1] = new AnimationMovementData(0.06f, new AnimationDirectionalMovement(thisTransform, Vector3.left, 2.5f));
                animationMovementData[2] = new AnimationMovementData(0.54f, null);
                break;
            case "overhead_left90_clear_1step":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, Vector3.left, 1f));
                animationMovementData[1] = new AnimationMovementData(0.19f, new AnimationDirectionalMovement(thisTransform, Vector3.left, 2f));
                animationMovementData[2] = new AnimationMovementData(0.45f, null);
                break;
            case "overhead_left90_clear":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                animationMovementData[1] = new AnimationMovementData(0.13f, new AnimationDirectionalMovement(thisTransform, Vector3.left, 1.3f));
                animationMovementData[2] = new AnimationMovementData(0.43f, null);
                break;


            case "net_smash_forehand_front_1step":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                // A single forward directional entry bracketed by null entries at 0 and 0.49.
                animationMovementData[1] = new AnimationMovementData(0.12f, new AnimationDirectionalMovement(thisTransform, Vector3.forward, 3f));
                animationMovementData[2] = new AnimationMovementData(0.49f, null);
                break;
            case "net_smash_forehand_frontright45_1step":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, new Vector3(1f, 0f, 1f), 2f));
                animationMovementData[1] = new AnimationMovementData(0.23f, new AnimationDirectionalMovement(thisTransform, new Vector3(4f, 0f, 3f), 2f));
                animationMovementData[2] = new AnimationMovementData(0.47f, null);
                break;
            case "net_smash_forehand_frontleft45_1step":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, new AnimationDirectionalMovement(thisTransform, new Vector3(-1f, 0f, 1f), 2f));
                animationMovementData[1] = new AnimationMovementData(0.15f, new AnimationDirectionalMovement(thisTransform, new Vector3(-3f, 0f, 4f), 2f));
                animationMovementData[2] = new AnimationMovementData(0.38f, null);
                break;
            case "net_smash_forehand_front_2steps":
                animationMovementData = new AnimationMovementData[4];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                // Two consecutive forward entries with 4.5 and then 5 as the last argument, at
                // 0.14 and 0.37.
                animationMovementData[1] = new AnimationMovementData(0.14f, new AnimationDirectionalMovement(thisTransform, Vector3.forward, 4.5f));
                animationMovementData[2] = new AnimationMovementData(0.37f, new AnimationDirectionalMovement(thisTransform, Vector3.forward, 5f));
                animationMovementData[3] = new AnimationMovementData(0.54f, null);
                break;
            case "net_smash_forehand_frontleft45":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                animationMovementData[1] = new AnimationMovementData(0.12f, new AnimationDirectionalMovement(thisTransform, new Vector3(-3f, 0f, 3f), 2.5f));
                animationMovementData[2] = new AnimationMovementData(0.36f, null);
                break;
            case "net_smash_forehand_frontleft45_2steps":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                animationMovementData[1] = new AnimationMovementData(0.08f, new AnimationDirectionalMovement(thisTransform, new Vector3(-3f, 0f, 4f), 4.5f));
                animationMovementData[2] = new AnimationMovementData(0.48f, null);
                break;
            case "net_smash_forehand_frontleft60_2steps":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                animationMovementData[1] = new AnimationMovementData(0.07f, new AnimationDirectionalMovement(thisTransform, new Vector3(-3f, 0f, 2f), 3.5f));
                // Ends in a left-toe pivot at 0.49 rather than a null entry.
                animationMovementData[2] = new AnimationMovementData(0.49f, new AnimationPivotMovement(thisTransform, LeftToe));
                break;
            case "net_smash_forehand_frontleft30_2steps":
                animationMovementData = new AnimationMovementData[4];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                animationMovementData[1] = new AnimationMovementData(0.09f, new AnimationDirectionalMovement(thisTransform, new Vector3(-2f, 0f, 5f), 4f));
                animationMovementData[2] = new AnimationMovementData(0.34f, new AnimationDirectionalMovement(thisTransform, new Vector3(-2f, 0f, 5f), 3f));
                animationMovementData[3] = new AnimationMovementData(0.50f, null);
                break;
            case "net_smash_forehand_frontright45":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                animationMovementData[1] = new AnimationMovementData(0.15f, new AnimationDirectionalMovement(thisTransform, new Vector3(3f, 0f, 2f), 2f));
                animationMovementData[2] = new AnimationMovementData(0.44f, null);
                break;
            case "net_smash_forehand_frontright45_2steps":
                animationMovementData = new AnimationMovementData[4];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                // The same direction (3, 0, 3.5) is repeated with 5 and then 2.5, at 0.12 and
                // 0.45, before a null entry at 0.57.
                animationMovementData[1] = new AnimationMovementData(0.12f, new AnimationDirectionalMovement(thisTransform, new Vector3(3f, 0f, 3.5f), 5f));
                animationMovementData[2] = new AnimationMovementData(0.45f, new AnimationDirectionalMovement(thisTransform, new Vector3(3f, 0f, 3.5f), 2.5f));
                animationMovementData[3] = new AnimationMovementData(0.57f, null);
                break;
            case "net_smash_forehand_frontright30_2steps":
                animationMovementData = new AnimationMovementData[4];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                animationMovementData[1] = new AnimationMovementData(0.12f, new AnimationDirectionalMovement(thisTransform, new Vector3(2f, 0f, 5f), 5f));
                animationMovementData[2] = new AnimationMovementData(0.43f, new AnimationDirectionalMovement(thisTransform, new Vector3(2f, 0f, 5f), 3f));
                animationMovementData[3] = new AnimationMovementData(0.52f, null);
                break;
            case "net_smash_forehand_frontright60_2steps":
                animationMovementData = new AnimationMovementData[4];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                animationMovementData[1] = new AnimationMovementData(0.13f, new AnimationDirectionalMovement(thisTransform, new Vector3(3f, 0f, 2f), 3.5f));
                animationMovementData[2] = new AnimationMovementData(0.47f, new AnimationDirectionalMovement(thisTransform, new Vector3(3f, 0f, 2f), 2f));
                animationMovementData[3] = new AnimationMovementData(0.6f, null);
                break;

            case "bendsave_backhand_trick":
                animationMovementData = new AnimationMovementData[4];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                // Three toe pivots in a row, alternating left, right, left at 0.27, 0.45 and 0.68,
                // after a null entry at 0.
                animationMovementData[1] = new AnimationMovementData(0.27f, new AnimationPivotMovement(thisTransform, LeftToe));
                animationMovementData[2] = new AnimationMovementData(0.45f, new AnimationPivotMovement(thisTransform, RightToe));
                animationMovementData[3] = new AnimationMovementData(0.68f, new AnimationPivotMovement(thisTransform, LeftToe));
                break;
            case "bendsave_forehand_trick":
                animationMovementData = new AnimationMovementData[4];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                // A directional entry along (-2, 0, 2), then a right-toe pivot at 0.38 and a null
                // entry at 0.53.
                animationMovementData[1] = new AnimationMovementData(0.23f, new AnimationDirectionalMovement(thisTransform, new Vector3(-2f, 0f, 2f), 2f));
                animationMovementData[2] = new AnimationMovementData(0.38f, new AnimationPivotMovement(thisTransform, RightToe));
                animationMovementData[3] = new AnimationMovementData(0.53f, null);
                break;
            // An explicit case with no array, so this name returns null just like an unlisted one,
            // even though it has a hit time and a ball offset.
            case "defend_I_trick":
                break;
            case "defend_II_trick":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                // Pivots on the right toe at 0.46 and then the left toe at 0.63, after a null
                // entry at 0.
                animationMovementData[1] = new AnimationMovementData(0.46f, new AnimationPivotMovement(thisTransform, RightToe));
                animationMovementData[2] = new AnimationMovementData(0.63f, new AnimationPivotMovement(thisTransform, LeftToe));
                break;
            case "dropshot_trick":
                animationMovementData = new AnimationMovementData[4];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                // The same (-2, 0, -3) direction is used twice, with 2 and then 3.5, at 0.18 and
                // 0.41.
                animationMovementData[1] = new AnimationMovementData(0.18f, new AnimationDirectionalMovement(thisTransform, new Vector3(-2f, 0f, -3f), 2f));
                animationMovementData[2] = new AnimationMovementData(0.41f, new AnimationDirectionalMovement(thisTransform, new Vector3(-2f, 0f, -3f), 3.5f));
                animationMovementData[3] = new AnimationMovementData(0.57f, null);
                break;
            case "fastsmash":
                animationMovementData = new AnimationMovementData[3];
                animationMovementData[0] = new AnimationMovementData(0f, null);
                // Example: "fastsmash" yields three entries: null at 0, a directional entry along
                // (-2, 0, -2) with 5 at 0.29, and null at 0.52. Its hit time from the other table
                // is 0.39, which falls inside the directional span.
                animationMovementData[1] = new AnimationMovementData(0.29f, new AnimationDirectionalMovement(thisTransform, new Vector3(-2f, 0f, -2f), 5f));
                animationMovementData[2] = new AnimationMovementData(0.52f, null);
                break;

        }

        // Either a newly built array or null. Nothing is cached between calls, so repeated calls
        // for the same clip allocate again.
        return animationMovementData;
    }

}
