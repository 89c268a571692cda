/*
 * Flies one aircraft on a Rigidbody, either through an AI state machine or through player keyboard
 * and mouse input. The aircraft can be a jet, a transport or a helicopter. Start reads the scene
 * once: height above terrain, whether it starts on the ground or in the air, ammo counts, the
 * route formed by the children of a tagged waypoint base, and the nearest tagged enemy.
 * FixedUpdate measures height and aim angle, runs speed, ray avoidance and fuel rules, and, for an
 * AI with the engine on and gears up, steers rotation and velocity toward a smoothed goal point.
 * Update handles player input, rotor visuals and weapon wiring, then runs the mode switch. That
 * switch writes Settings.PositionTarget and AirInfo.mode, which the next FixedUpdate steers by, so
 * the two loops communicate only through the shared nested state objects.
 */
using UnityEngine;
using TMPro;

namespace LorriRo
{
    /// <summary>
    /// Needs a Rigidbody on the same GameObject, because Start stores it and every physics path
    /// uses it. It also needs an AudioSource there when Settings.EngineSound is left unset, because
    /// Start sets its volume right after looking it up.
    /// </summary>
    public class LORRIRO : MonoBehaviour
    {
        //Enums Section
        public enum Control { AI, PC };
        /// <summary>
        /// AI runs the mode switch's steering and attack rules and FixedUpdate's velocity control.
        /// PC reads the keyboard, mouse button and scroll wheel in Update. Many branches check this
        /// value before acting, so switching it at runtime changes which half of the logic runs.
        /// </summary>
        public Control control;

        /// <summary>
        /// The current value lives in AirInfo.mode. Update's switch has cases for Waypoint, Idle,
        /// Land, Combat, Turn and TakeOff. EngineOff has no case, so the aircraft leaves it only
        /// when other code sets a mode. For example, FixedUpdate sets TakeOff for a grounded AI
        /// with the engine on, and Update sets Waypoint for an AI with no target.
        /// </summary>
        public enum Mode { Idle, Waypoint, Combat, Turn, TakeOff, Land, EngineOff, };

        /// <summary>
        /// Jet fighters and helicopters look for tagged enemies through FindClosestEnemy and can
        /// fight. A transport is put in Waypoint mode in Start and never picks a target itself.
        /// </summary>
        public enum Type { JetFigther, Transport, Helicopter };
        [HeaderAttribute("Aircraft Settings")]
        [Tooltip("Select the Aircraft type you want")]
        public Type type;



        /// <summary>
        /// Used by Weapons.WepType. Under PC control, indexWps 0, 1, 2 and 3 map to None, Gun,
        /// Missiles and Bombs. Rockets is not reached by that mapping.
        /// </summary>
        public enum weapon { None, Gun, Rockets, Missiles, Bombs };
        [Tooltip("Fuel indication ")]
        public Weapons weapons;

        public enum TargetBehavior { Static, Moving, Flying };
        public TargetSet targetSet;
        /// <summary>
        /// TargetBehaviorCal chooses Static or Dynamic from the target's height. The choice decides
        /// whether bombs may be used and which branch of Turn mode runs. None is the value set in
        /// Start before any classification.
        /// </summary>
        public enum TargetType { None, Static, Dynamic };

        /// <summary>
        /// Yes enables FixedUpdate's raycast block: the missile cone flag, side-ray avoidance and
        /// speed-based braking in front.
        /// </summary>
        public enum Rays { No, Yes };

        /// <summary>
        /// Local axis that a rotor or blur mesh spins about in Update. The spin each frame is
        /// EngineForce degrees about that axis.
        /// </summary>
        public enum RotorAngle { X, Y, Z };
        /// <summary>
        /// Flight tuning plus steering state that both loops share. PositionTarget is the goal
        /// written by the mode switch. positionTarget is its smoothed copy, which FixedUpdate
        /// actually steers toward. Speed is the commanded forward speed and is clamped to SpeedMax
        /// in Start. SpeedTmp keeps the starting Speed as a cruise value that the ray block
        /// accelerates back toward.
        /// </summary>
        [System.Serializable]
        public class settings
        {
            [Tooltip("Select active rays or disable")]
            public Rays rayMod;
            /// <summary>
            /// When true, AI velocity is set straight to the heading vector each physics step,
            /// ignoring momentum. When false, velocity blends toward it at DampingVelocity. In Turn
            /// mode it also decides whether PositionTarget is pushed forward.
            /// </summary>
            public bool RealBehavior = true;
            public float Speed = 30;
            /// <summary>
            /// Units per second added to or removed from Speed in the accelerate and brake
            /// branches. In Turn mode it is also the distance PositionTarget moves each frame.
            /// </summary>
            public float SpeedRate = 10;
            public float SpeedMax = 60;
            /// <summary>
            /// FixedUpdate scales this per type before using it as a Lerp factor with
            /// fixedDeltaTime: ×0.01 for jets, ×0.1 for helicopters, ×1 for transports. At 25 and a
            /// 0.02 s step, a jet closes 0.5% of the rotation gap per step and a transport closes
            /// 50%.
            /// </summary>
            public float RotationSpeed = 25;
            /// <summary>
            /// Altitude window checked in Combat and shootTarget. An AI jet outside it in Combat is
            /// sent to Turn.
            /// </summary>
            public float heightMin = 50;
            public float heightMax = 500;
            /// <summary>
            /// Rate at which positionTarget chases PositionTarget. At 10 with a 0.02 s step, it
            /// covers 20% of the remaining gap each physics step.
            /// </summary>
            [HideInInspector] public float DampingTarget = 10;
            /// <summary>
            /// Eased toward Speed every physics step and added to Speed for the AI heading length.
            /// For example, Speed 30 with MoveSpeed settled at 30 gives a velocity of 60.
            /// </summary>
            [HideInInspector] public float MoveSpeed = 10;
            [HideInInspector] public float DampingVelocity = 5;
            /// <summary>
            /// Copied to the Rigidbody in Start. Helicopter, transport and player forces are
            /// multiplied by rb.mass, so the resulting acceleration does not change with this
            /// value.
            /// </summary>
            [Tooltip("Change the aircraft Mass ")]
            public float Mass = 30;
            /// <summary>
            /// A mask of -1 sets every bit, so the avoidance rays hit every layer.
            /// </summary>
            [Tooltip("Select the Layer the active the rays")]
            public LayerMask HitLayer = -1;
            /// <summary>
            /// Base length of the avoidance rays. The side rays reach RaySize + Speed, and the
            /// forward probe reaches RaySize × the speed multiplier.
            /// </summary>
            [Tooltip("Ray distance")]
            public float RaySize = 10;
            /// <summary>
            /// Full spread between the two side rays. Each ray is turned half of this angle about
            /// transform.up.
            /// </summary>
            [Tooltip("Ray angle")]
            public float RayAngle = 10;
            [HideInInspector] public Vector3 PositionTarget = Vector3.zero;
            /// <summary>
            /// When false, the side rays still cast but nothing turns or lifts the aircraft. The
            /// speed-scaled forward probe acts regardless of this flag.
            /// </summary>
            [HeaderAttribute("Ray Settings")]
            public bool findWay;
            [HideInInspector] public Vector3 positionTarget = Vector3.zero;
            [HideInInspector] public float SpeedTmp;
            /// <summary>
            /// Rotation the AI lerps the Rigidbody toward, set each steering step to look at
            /// positionTarget. Start sets it to the spawn rotation. During TakeOff the gears are
            /// down, so the steering block does not refresh it, and TakeOff lerps back toward that
            /// saved spawn rotation.
            /// </summary>
            [HideInInspector] public Quaternion mainRot = Quaternion.identity;
            [HideInInspector] public Rigidbody rb;
            [HideInInspector] public AudioSource EngineSound;
            [HideInInspector] public float roll;
            [HideInInspector] public float pitch;
            /// <summary>
            /// Eased toward zero every physics step while the engine is on and gears are up.
            /// </summary>
            [HideInInspector] public float yaw;
            /// <summary>
            /// Clamped to ±25 for helicopters and ±45 for transports during AI steering.
            /// </summary>
            [HideInInspector] public float rotationZ;
        }



        /// <summary>
        /// Input state and tuning for player control. hMove holds this frame's axis readings, with
        /// the horizontal axis halved. hTilt and hTurn are smoothed versions used by the tilt and
        /// move methods.
        /// </summary>
        [System.Serializable]
        public class Key
        {
            [HideInInspector] public float heightmp;
            [HideInInspector] public float hTurn;
            [HideInInspector] public Vector2 hMove = Vector2.zero; //keyboard move
            [HideInInspector] public Vector2 hTilt = Vector2.zero;
            public string horizontalAxis = "Horizontal";
            public string verticalAxis = "Vertical";
            /// <summary>
            /// In MoveProcess this is both the multiplier on the yaw target and the rate that hTurn
            /// eases toward it.
            /// </summary>
            public float TurnForce = 3;
            public float ForwardForce = 10;
            /// <summary>
            /// Pitch in degrees aimed for at full forward input. Jets use twice this value.
            /// </summary>
            public float ForwardTiltForce = 20;
            /// <summary>
            /// Roll in degrees aimed for at full turn input. Jets use twice this value.
            /// </summary>
            public float TurnTiltForce = 30;
            /// <summary>
            /// MoveProcess scales turn input by (this − |forward input|) in proportion to forward
            /// input. At 1.5 with full forward, the turn is halved (0.5). With no forward input or
            /// with reverse, the turn is used in full.
            /// </summary>
            [HideInInspector] public float turnTiltForcePercent = 1.5f;
        }

        /// <summary>
        /// Slots for three IWeapon components plus cached ammo counts. Each *Ammo field is copied
        /// from its weapon's numberOfBullets in Start and again each Update, but only while that
        /// weapon is active and enabled. Combat does not start an attack with a weapon whose cached
        /// count is 0.
        /// </summary>
        [System.Serializable]
        public class Weapons
        {
            [HeaderAttribute("Weapons Settings")]
            [HideInInspector] public weapon WepType;
            /// <summary>
            /// When set, Start sets Reload on every assigned weapon before reading ammo.
            /// </summary>
            public bool Reload;
            public IWeapon Gun;
            /// <summary>
            /// The gun's world x offset from the aircraft, measured once in Start. The gun and
            /// missile mounts are pitched by −2.5° per unit, so an offset of 2 gives −5°. For a gun
            /// of type guns, this value is also added to the aim angle in Combat.
            /// </summary>
            public float deltagun;
            public float GunAmmo;

            public IWeapon Missiles;
            public float MissileAmmo;

            public IWeapon Bombs;
            public float BombsAmmo;

            /// <summary>
            /// Player's selected slot, moved by the scroll wheel and clamped to 0..3.
            /// </summary>
            [HideInInspector] public int indexWps;
        }

        [System.Serializable]
        public class TargetSet
        {
            /// <summary>
            /// An empty tag is replaced with "Enemy" the first time FindClosestEnemy runs.
            /// </summary>
            public string TargetTag;
            /// <summary>
            /// Attack window in world units. An AI jet enters Combat from Waypoint only when the
            /// distance is strictly between Min and Max, and a jet in Combat outside the window
            /// goes to Turn. With the defaults, a target at 400 qualifies, while targets at 60 or
            /// 800 do not.
            /// </summary>
            public float AttackRangeMax = 750;
            public float AttackRangeMin = 75;
            /// <summary>
            /// Base distance a Turn against a Static target must open up before Combat resumes. A
            /// random 100 to 299 is added to it each frame.
            /// </summary>
            public float AttackGndRangeMin = 175;
            [HideInInspector] public int WeaponSelected;
            /// <summary>
            /// Time.time stamp written when the switch or a turn helper changes the combat state.
            /// </summary>
            public float timestatetemp;
            [HideInInspector] public float timetolockcount;
            /// <summary>
            /// shootTarget sets this to true, and each turn helper sets it back to false.
            /// </summary>
            [HideInInspector] public bool attacking;
            /// <summary>
            /// Offset added to the forward direction when Turn mode pushes PositionTarget along.
            /// turnPosition fills each axis with 0, 1 or 2.
            /// </summary>
            [HideInInspector] public Vector3 directionTurn;
            [HideInInspector] public Vector3 targetpositionTemp;

        }

        /// <summary>
        /// While the engine runs and UnlimitFuel is off, fuel drops 0.01 per physics step. Below
        /// FuelMin the FuelLow flag is raised, and below 0 the engine flag is cleared.
        /// </summary>
        [System.Serializable]
        public class fuel
        {
            public bool UnlimitFuel = true;
            public float Fuel = 100;
            public float FuelMin = 25;
        }

        /// <summary>
        /// Optional solid rotors with blurred versions. Above an EngineForce of 30, Update hides
        /// the solid rotor and spins the blur. Otherwise it shows and spins the solid rotor.
        /// </summary>
        [System.Serializable]
        public class Helic
        {
            //main rotor
            public RotorAngle RotorAngleM;
            public GameObject MainRotor;
            public RotorAngle RotorAngleBM;
            public GameObject BlurMainRotor;
            //rear rotor
            public RotorAngle RotorAngleR;
            public GameObject RearRotor;
            public RotorAngle RotorAngleBR;
            public GameObject BlurRearRotor;
        }

        /// <summary>
        /// While the engine is on and gears are up, AfterBurner lifetime and WindTrail time follow
        /// measured speed / 200. Explode is spawned by Death.
        /// </summary>
        [System.Serializable]
        public class Effects
        {
            public ParticleSystem[] AfterBurner;
            public TrailRenderer[] WindTrail;
            public GameObject Smoke;
            public GameObject Explode;
        }

        /// <summary>
        /// The children of WaypointBase, in sibling order, form the route. waypointmp is the
        /// current goal, currentWaypoint is its sibling index and WayDistance is the distance to
        /// it. The Waypoint case advances once WayDistance falls under NextWayDistance.
        /// </summary>
        [System.Serializable]
        public class Wypoint
        {
            public GameObject WaypointBase;
            [HideInInspector] public GameObject waypointmp;
            [HideInInspector] public GameObject[] waypoints;
            [HideInInspector] public Vector3 WaypointPosition;
            public float WayDistance;
            public int currentWaypoint;
            public float NextWayDistance = 10;
        }

        /// <summary>
        /// Target is normally the closest tagged object picked by FindClosestEnemy. angleOfAttack.y
        /// is the angle in degrees between the nose and the line to the target. Combat also stores
        /// the plain nose angle in .x.
        /// </summary>
        [System.Serializable]
        public class TrgInfo
        {
            public GameObject Target;
            public TargetType targetType;
            [HideInInspector] public Vector3 TargetPosition;
            [HideInInspector] public float deltaheight;
            public float TargetDistance;
            public Vector3 angleOfAttack;
            public GameObject[] Targets;
            /// <summary>
            /// Written by Update's forward raycast, and only on frames where that ray hits
            /// something.
            /// </summary>
            public bool RayHit;
        }

        /// <summary>
        /// Gears down means on the ground. Engine gates FixedUpdate's steering and Update's rotor,
        /// targeting and sound block. FuelLow makes the AI land and blocks Combat. Shooting
        /// reflects whether the aim is within the current weapon's cone.
        /// </summary>
        [System.Serializable]
        public class Sens
        {
            public bool Gears;
            public bool Shooting;
            public bool FuelLow;
            public bool Engine;
        }
        /// <summary>
        /// RealSettingsSpeed is the measured velocity magnitude, separate from the commanded
        /// Settings.Speed. height is the distance above the active terrain, or world y when there
        /// is none. EngineForce is the throttle for the player and for helicopter takeoff. Health
        /// drops on collisions.
        /// </summary>
        [System.Serializable]
        public class AInfo
        {
            [Tooltip("Aircraft SettingsSpeed")]
            public float RealSettingsSpeed;
            [Tooltip("Aircraft altitude ")]
            public float height;
            [HeaderAttribute("Aircraft Info")]
            public float EngineForce = 0.1f;
            [Tooltip("Aircraft Mode (View only)")]
            public Mode mode = Mode.Waypoint;
            [Tooltip("Aircraft Hit point ")]
            public float Health = 100;
        }


        public settings Settings;
        public Key Keyboard;
        public fuel Fuel;
        public Helic Helicoper;
        public Effects effects;
        public Wypoint Waypoint;
        public Sens Sensors;
        public AInfo AirInfo;
        public TrgInfo TargetInfo;
        // Use this for initialization
        void Start()
        {
            // Start decides between a ground start and an air start from height, seeds ammo and
            // waypoints, and then picks the first mode by type and target.
            targetSet.timetolockcount = Time.time;
            targetSet.timestatetemp = 0;
            TargetInfo.targetType = TargetType.None;
            // Saved spawn rotation. TakeOff lerps back toward it while the gears are still down.
            Settings.mainRot = transform.rotation;
            Settings.rb = GetComponent<Rigidbody>();
            Settings.rb = Settings.rb;

            Settings.rb.mass = Settings.Mass;

            // Blurred rotors start hidden. Update shows them once EngineForce passes 30.
            if (Helicoper.BlurMainRotor)
            {
                Helicoper.BlurMainRotor.SetActive(false);
            }
            if (Helicoper.BlurRearRotor)
            {
                Helicoper.BlurRearRotor.SetActive(false);
            }

            // Height above the terrain sampled under the aircraft. The absolute value keeps it
            // positive even below the sampled height. Without terrain, world y is used.
            if (Terrain.activeTerrain)
            {
                AirInfo.height = Mathf.Abs(transform.position.y - Terrain.activeTerrain.SampleHeight(transform.position));
            }
            else
            {
                AirInfo.height = transform.position.y;
            }
            // Saved before the clamp below. If Speed starts at 80 with SpeedMax 60, Speed becomes
            // 60 and SpeedTmp stays 80. The speed-up branch also checks SpeedMax, so the aircraft
            // still cannot exceed 60.
            Settings.SpeedTmp = Settings.Speed;

            // A preassigned source starts at pitch 0, while one fetched from this GameObject keeps
            // its pitch. Either way, volume starts at 0, and Update raises it with Speed.
            if (!Settings.EngineSound)
            {
                Settings.EngineSound = GetComponent<AudioSource>();
            }
            else
            {
                Settings.EngineSound.pitch = 0;
            }
            Settings.EngineSound.volume = 0;


            if (Settings.Speed > Settings.SpeedMax)
            {
                Settings.Speed = Settings.SpeedMax;
            }

            //plane start in air
            if (AirInfo.height > 1)
            {
                // Air start: gears up and engine on. EngineForce 50 is above Update's 0.1 engine
                // threshold and above the 30 rotor-blur threshold.
                Sensors.Gears = false;
                Sensors.Engine = true;
                Settings.rb.useGravity = true;
                AirInfo.EngineForce = 50;
            }
            //plane start on ground
            if (AirInfo.height < 1)
            {
                // Ground start in EngineOff with gravity off. A height of exactly 1 matches
                // neither branch, so the inspector's gear, engine and mode values are kept.
                Sensors.Gears = true;
                AirInfo.mode = Mode.EngineOff;
                Settings.rb.useGravity = false;

            }

            //weapons start
            if (weapons.Gun)
            {
                // Reload is pushed to each assigned weapon before its ammo is read further down.
                if (weapons.Reload)
                {
                    weapons.Gun.Reload = true;
                }
            }
            if (weapons.Missiles)
            {
                if (weapons.Reload)
                {
                    weapons.Missiles.Reload = true;
                }
            }
            if (weapons.Bombs)
            {
                if (weapons.Reload)
                {
                    weapons.Bombs.Reload = true;
                }
            }

            //Weapon gun
            if (weapons.Gun)
            {
                // Only an active, enabled gun seeds GunAmmo and deltagun. Otherwise deltagun keeps
                // its serialized value, and the missile pitch below still uses it. The rotation is
                // set as a world rotation with only a pitch component.
                if (weapons.Gun.isActiveAndEnabled)
                {
                    weapons.GunAmmo = weapons.Gun.numberOfBullets;
                    weapons.deltagun = weapons.Gun.transform.position.x - transform.position.x;
                    weapons.Gun.transform.rotation = Quaternion.Euler(-weapons.deltagun * 2.5f, 0, 0);

                }
            }
            //Weapon Mlissele
            if (weapons.Missiles)
            {
                if (weapons.Missiles.isActiveAndEnabled)
                {
                    weapons.MissileAmmo = weapons.Missiles.numberOfBullets;
                    // The missile mount gets the same pitch, derived from the gun's offset rather
                    // than its own.
                    weapons.Missiles.transform.rotation = Quaternion.Euler(-weapons.deltagun * 2.5f, 0, 0);

                }
            }
            if (weapons.Bombs)
            {
                if (weapons.Bombs.isActiveAndEnabled)
                {
                    weapons.BombsAmmo = weapons.Bombs.numberOfBullets;
                }
            }




            //Find the waypoints
            if (!Waypoint.WaypointBase)
            {
                // Falls back to the first object tagged Waypoint when no base was assigned.
                Waypoint.WaypointBase = GameObject.FindWithTag("Waypoint");
            }

            if (Waypoint.WaypointBase)
            {

                // Children in sibling order become the route, so an array index equals a sibling
                // index. A base with no children gives an empty array.
                Waypoint.waypoints = new GameObject[Waypoint.WaypointBase.transform.childCount];
                for (int c = 0; c < Waypoint.WaypointBase.transform.childCount; c++)
                {
                    Waypoint.waypoints[c] = Waypoint.WaypointBase.transform.GetChild(c).gameObject;
                }


                // Starts the route at the nearest child rather than the first.
                FindNearWay();
            }
            //behavior Aircraft
            if (type == Type.JetFigther || type == Type.Helicopter)
            {
                // Jets and helicopters start in Combat if a target was assigned in the inspector,
                // and in Waypoint otherwise. If fuel is already low, neither branch runs and the
                // mode from the ground or air check stays.
                if (TargetInfo.Target && !Sensors.FuelLow)
                {
                    AirInfo.mode = Mode.Combat;
                }
                if (TargetInfo.Target == null && !Sensors.FuelLow)
                {
                    AirInfo.mode = Mode.Waypoint;
                }

                if (TargetInfo.Target != null || Waypoint.WaypointBase)
                {
                    Sensors.Engine = true;
                }

                // May replace the inspector target with the closest object carrying TargetTag. It
                // leaves Target unchanged when no such objects exist.
                FindClosestEnemy();

            }
            else
            if (type == Type.Transport)
            {
                AirInfo.mode = Mode.Waypoint;

            }
        }
        /// <summary>
        /// Classifies the target's height: the target's rounded y minus the terrain height sampled
        /// under this aircraft. At most 1 is Static and above 1 is Dynamic. A target at y 120.4
        /// over terrain at 100 gives 20, which is Dynamic, while one at 100.3 gives 0, which is
        /// Static. Without terrain the raw y is used. Update calls this every frame for the AI
        /// only.
        /// </summary>
        void TargetBehaviorCal()
        {
            if (TargetInfo.Target != null)
            {
                if (type == Type.JetFigther || type == Type.Helicopter)
                {
                    if (Terrain.activeTerrain)
                    {
                        TargetInfo.deltaheight = Mathf.Round(TargetInfo.Target.transform.position.y) - Terrain.activeTerrain.SampleHeight(transform.position);
                    }
                    else
                    {
                        TargetInfo.deltaheight = TargetInfo.Target.transform.position.y;
                    }

                    Vector3 Targetpositionreal = TargetInfo.Target.transform.position;

                    targetSet.targetpositionTemp = Vector3.Lerp(TargetInfo.Target.transform.position, TargetInfo.Target.transform.position, Time.fixedDeltaTime * 5);

                    Vector3 TargetPosition = targetSet.targetpositionTemp;


                    Vector3 Direction = TargetInfo.Target.transform.position;

                    if (TargetInfo.deltaheight <= 1)
                    {
                        TargetInfo.targetType = TargetType.Static;
                    }

                    if (TargetInfo.deltaheight > 1)
                    {
                        TargetInfo.targetType = TargetType.Dynamic;
                    }


                }
            }
        }
        /// <summary>
        /// Physics step: measures aim angle and height, applies the speed, ray avoidance and fuel
        /// rules, then updates effects and, for an AI with the engine on and gears up, sets
        /// Rigidbody rotation and velocity toward positionTarget.
        /// </summary>
        void FixedUpdate()
        {
            if (TargetInfo.Target)
            {
                //Find Angle attack of target
                Vector3 fwd = transform.TransformDirection(Vector3.forward) * Time.time;
                float angleofattack = Vector3.Angle(TargetInfo.Target.transform.position - transform.position, fwd);
                // Refreshed every step. Update and Combat compare it against cones between 1 and
                // 10 degrees.
                TargetInfo.angleOfAttack.y = angleofattack;
            }

            //Always calculate height
            if (Terrain.activeTerrain)
            {
                AirInfo.height = Mathf.Abs(transform.position.y - Terrain.activeTerrain.SampleHeight(transform.position));
            }
            else
            {
                AirInfo.height = transform.position.y;
            }


            //Start on ground
            if (!TargetInfo.Target && Settings.Speed < Settings.SpeedMax)
            {
                // With no target, speed climbs by SpeedRate per second toward SpeedMax. With
                // SpeedRate 10, that is 0.2 per 0.02 s step.
                Settings.Speed = Settings.Speed + Time.fixedDeltaTime * Settings.SpeedRate;
            }

            //Rays   
            if (Settings.rayMod == Rays.Yes)
            {
                //behavior

                Ray ray = new Ray(transform.position, Vector3.up);

                // Missile in-range flag from an aim angle under 4°. Here it is refreshed only when
                // rays are enabled; Combat also sets it.
                if (weapons.Missiles)
                {
                    if (TargetInfo.angleOfAttack.y < 4)
                    {
                        weapons.Missiles.EnemyInRange = true;
                    }
                    else
                    {
                        weapons.Missiles.EnemyInRange = false;

                    }
                }

                Vector3 fwd = transform.TransformDirection(Vector3.forward) * Settings.RaySize;
                Vector3 fwdRayDynamic = transform.TransformDirection(Vector3.forward) * Settings.RaySize * Settings.Speed;

                //What size the speed
                float multiplicator = ((Settings.Speed * 0.01f) + 0.5f);


                // The forward probe grows with speed, using a multiplier of Speed × 0.01 + 0.5. At
                // Speed 30 the multiplier is 0.8, which turns RaySize 10 into an 8-unit ray; at
                // Speed 150 it is 2.0, giving 20 units.
                Vector3 fwdRealSpeedModificator = transform.TransformDirection(Vector3.forward) * Settings.RaySize * multiplicator;


                Debug.DrawRay(transform.position, Quaternion.AngleAxis(Settings.RayAngle / 2, transform.up) * fwd, Color.green);
                // Left side ray, turned −RayAngle/2 about up and reaching RaySize + Speed. A hit
                // yaws the aircraft right at 10° per second about world up. The right side ray is
                // tested only when the left one misses, so at most one side steers in a given
                // step.
                if (Physics.Raycast(transform.position, Quaternion.AngleAxis(-Settings.RayAngle / 2, transform.up) * fwd, Settings.RaySize + Settings.Speed, Settings.HitLayer))
                {
                    if (Settings.findWay)
                    {

                        Debug.DrawRay(transform.position, Quaternion.AngleAxis(-Settings.RayAngle / 2, transform.up) * fwd, Color.red);

                        transform.Rotate(new Vector3(0, 1, 0) * Time.deltaTime * 10, Space.World);

                    }

                }
                else
                 if (Physics.Raycast(transform.position, Quaternion.AngleAxis(Settings.RayAngle / 2, transform.up) * fwd, Settings.RaySize + Settings.Speed, Settings.HitLayer))
                {
                    // A right-side hit yaws the aircraft left at the same 10° per second.
                    if (Settings.findWay)
                    {

                        Debug.DrawRay(transform.position, Quaternion.AngleAxis(Settings.RayAngle / 2, transform.up) * fwd, Color.red);

                        if (Settings.findWay)
                            transform.Rotate(new Vector3(0, -1, 0) * Time.deltaTime * 10, Space.World);
                    }
                }


                Debug.DrawRay(transform.position, Quaternion.AngleAxis(-Settings.RayAngle / 2, transform.up) * fwd, Color.green);
                // Rotating by −RayAngle/2 about −up equals +RayAngle/2 about up, so this ray
                // points the same way as the right side ray. Doubling the direction vector does
                // not change the reach, which is set by maxDistance. A hit lifts the aircraft 1
                // unit per second.
                if (Physics.Raycast(transform.position, Quaternion.AngleAxis(-Settings.RayAngle / 2, -transform.up) * fwd * 2, Settings.RaySize + Settings.Speed, Settings.HitLayer))
                {
                    if (Settings.findWay)
                    {

                        Debug.DrawRay(transform.position, Quaternion.AngleAxis(-Settings.RayAngle / 2, -transform.up) * fwd * 2, Color.red);

                        transform.position = transform.position + Vector3.up * Time.deltaTime;

                    }
                }



                Debug.DrawRay(transform.position, fwdRealSpeedModificator, Color.yellow);
                // The speed-scaled forward probe acts even when findWay is off. A hit lifts the
                // aircraft, turns gravity off and brakes by SpeedRate per second. A Speed at or
                // above SpeedMax, or at or below 0, is set straight to 0 instead.
                if (Physics.Raycast(transform.position, fwdRealSpeedModificator, Settings.RaySize * multiplicator, Settings.HitLayer))
                {
                    Debug.DrawRay(transform.position, fwdRealSpeedModificator, Color.red);
                    transform.position = transform.position + Vector3.up * Time.deltaTime;

                    if (Settings.Speed > 0 && Settings.Speed < Settings.SpeedMax)
                    {
                        Settings.Speed = Settings.Speed - Time.fixedDeltaTime * Settings.SpeedRate;
                    }
                    else
                    {
                        Settings.Speed = 0;
                    }



                    Settings.rb.useGravity = false;
                }
                //speedup
                else  if (Settings.Speed < Settings.SpeedTmp && !Sensors.FuelLow && Settings.Speed < Settings.SpeedMax)
                {
                    // Accelerates back toward the cruise speed saved in Start while the path ahead
                    // is clear and fuel is not low.
                    Settings.Speed = Settings.Speed + Time.fixedDeltaTime * Settings.SpeedRate;                    
                }

            }




            //fuel low
            if (!Fuel.UnlimitFuel && Sensors.Engine)
            {
                // Drain is per physics step, not per second. At the default 0.02 s step that is
                // 0.5 per second, so 100 falls below a FuelMin of 25 after 7500 steps, which is
                // 150 s.
                Fuel.Fuel = Fuel.Fuel - 0.01f;
            }
            // Recomputed every step, so raising Fuel back above FuelMin clears the flag.
            if (Fuel.Fuel < Fuel.FuelMin)
            {
                Sensors.FuelLow = true;
            }
            else
            {
                Sensors.FuelLow = false;
            }
            if (Fuel.Fuel < 0)
            {
                Sensors.Engine = false;

            }
            if (Sensors.FuelLow)
            {
                // The target is cleared here, but FindClosestEnemy later in this same step can
                // assign one again.
                TargetInfo.Target = null;

            }

            // Measured physics speed, used for the effect lengths below.
            AirInfo.RealSettingsSpeed = Settings.rb.velocity.magnitude;

            // Effects and AI steering run only with the engine on and gears up.
            if (Sensors.Engine && !Sensors.Gears)
            {
                //effects Trail
                if (effects.AfterBurner.Length > 0)
                {
                    for (int c = 0; c < effects.AfterBurner.Length; c++)
                    {
                        // For example, a measured speed of 100 gives a 0.5 s particle lifetime.
                        effects.AfterBurner[c].startLifetime = (AirInfo.RealSettingsSpeed) / 200;
                    }
                }
                //Effects Vapor
                if (effects.WindTrail.Length > 0)
                {
                    // Unity reports eulerAngles.z in 0..360, so any roll outside 0 to 5 degrees
                    // turns the vapour trails on, including a slight roll the other way, which
                    // reads as about 357.
                    if (transform.eulerAngles.z > 5)
                    {
                        for (int c = 0; c < effects.WindTrail.Length; c++)
                        {
                            effects.WindTrail[c].time = (AirInfo.RealSettingsSpeed) / 200;
                        }
                    }
                    else
                    {
                        for (int c = 0; c < effects.WindTrail.Length; c++)
                        {
                            effects.WindTrail[c].time = 0;
                        }
                    }
                }

                // AI steering. positionTarget eases toward PositionTarget, mainRot looks at it,
                // and the Rigidbody rotation is lerped toward mainRot and then nudged in pitch and
                // roll from the target's local direction.
                if (control == Control.AI)
                {
                    Quaternion Roll = Quaternion.identity;
                    Vector3 relativeposition = Vector3.zero;

                    Settings.positionTarget = Vector3.Lerp(Settings.positionTarget, Settings.PositionTarget, Time.fixedDeltaTime * Settings.DampingTarget);

                    // Normalized local direction to the smoothed goal. x is left or right and y is
                    // up or down, each in −1..1.
                    Vector3 relativePos = transform.InverseTransformPoint(Settings.positionTarget).normalized;
                    Settings.mainRot = Quaternion.LookRotation(Settings.positionTarget - transform.position);

                    if (type == Type.JetFigther)
                    {
                        // Jet: a slow turn plus up to 2° of pitch and 10° of roll per step toward
                        // the target side. A goal fully to the right (x 1) adds −10° about z.
                        Settings.rb.rotation = Quaternion.Lerp(Settings.rb.rotation, Settings.mainRot, Time.fixedDeltaTime * (Settings.RotationSpeed * 0.01f));
                        Settings.rb.rotation *= Quaternion.Euler(-relativePos.y * 2, 0, -relativePos.x * 10);
                        // Heading vector along the new nose with length Speed + MoveSpeed.
                        relativeposition = Settings.rb.rotation * Vector3.forward * (Settings.Speed + Settings.MoveSpeed);
                    }
                    if (type == Type.Helicopter)
                    {
                        Settings.rotationZ = Mathf.Clamp(Settings.rotationZ, -25.0f, 25.0f);
                        // Helicopter: ten times the jet's turn factor and 1° nudges. It also gets
                        // a forward push of Speed × mass, which is Speed units/s² of acceleration
                        // at any mass.
                        Settings.rb.rotation = Quaternion.Lerp(Settings.rb.rotation, Settings.mainRot, Time.fixedDeltaTime * (Settings.RotationSpeed * 0.1f));
                        Settings.rb.rotation *= Quaternion.Euler(-relativePos.y * 1, 0, -relativePos.x * 1);
                        relativeposition = Settings.rb.rotation * Vector3.forward * (Settings.Speed + Settings.MoveSpeed);

                        Settings.rb.AddRelativeForce(Vector3.forward * (Mathf.Max(0, Settings.Speed * Settings.rb.mass)));
                    }
                    if (type == Type.Transport)
                    {
                        Settings.rotationZ = Mathf.Clamp(Settings.rotationZ, -45.0f, 45.0f);
                        // Transport: the full RotationSpeed as the lerp factor, so at 25 with a
                        // 0.02 s step it closes half the rotation gap per step.
                        Settings.rb.rotation = Quaternion.Lerp(Settings.rb.rotation, Settings.mainRot, Time.fixedDeltaTime * Settings.RotationSpeed);
                        Settings.rb.rotation *= Quaternion.Euler(-relativePos.y * 1, 0, -relativePos.x * 1);
                        relativeposition = Settings.rb.rotation * Vector3.forward * (Settings.Speed + Settings.MoveSpeed);

                        Settings.rb.AddRelativeForce(Vector3.forward * (Mathf.Max(0, Settings.Speed * Settings.rb.mass)));
                    }

                    if (Settings.RealBehavior)
                    {
                        // Velocity is replaced outright, so collisions and gravity do not carry
                        // over between steps.
                        Settings.rb.velocity = relativeposition;
                    }
                    else
                    {
                        // Blends DampingVelocity × step toward the heading, which is 10% per step
                        // at 5 with 0.02 s.
                        Settings.rb.velocity = Vector3.Lerp(Settings.rb.velocity, relativeposition, Time.fixedDeltaTime * Settings.DampingVelocity);
                    }



                }


                // Inside FixedUpdate, Unity reports Time.deltaTime as the fixed step, so these
                // eases run per physics step.
                Settings.yaw = Mathf.Lerp(Settings.yaw, 0f, Time.deltaTime);
                Settings.MoveSpeed = Mathf.Lerp(Settings.MoveSpeed, Settings.Speed, Time.deltaTime);

                if (!Settings.rb)
                {
                    return;
                }

                if (type == Type.JetFigther || type == Type.Helicopter)
                {
                    // Re-picks the nearest tagged enemy every physics step, so Target can switch
                    // to a closer object mid-attack.
                    FindClosestEnemy();
                }

            }



            // An AI on the ground with the engine on and gears down enters TakeOff, which raises
            // the gears once it is above 10 units.
            if (Sensors.Engine && AirInfo.height < 1f && Sensors.Gears && control == Control.AI)
            {
                AirInfo.mode = Mode.TakeOff;
            }






        }
        /// <summary>
        /// Per frame: player input, the forward ray, rotor visuals, target wiring, the waypoint
        /// goal, and finally the mode switch, which sets PositionTarget and mode for FixedUpdate.
        /// </summary>
        void Update()
        {
            // Any throttle above 0.1 sets the engine flag every frame. Nothing in Update clears
            // it.
            if (AirInfo.EngineForce > 0.1f)
            {
                Sensors.Engine = true;
            }
            if (control == Control.PC)
            {

                // Shift adds 0.1 per frame, so at 60 fps it reaches 30 in 5 s. Ctrl removes 0.12
                // only while the value is positive, so it can end slightly below zero; for
                // example, 0.05 becomes −0.07.
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    AirInfo.EngineForce = AirInfo.EngineForce + 0.1f;

                }
                else if (Input.GetKey(KeyCode.LeftControl))
                {
                    if (AirInfo.EngineForce > 0)
                    {
                        AirInfo.EngineForce = AirInfo.EngineForce - 0.12f;
                    }


                }
                //we have a lift
                if (AirInfo.EngineForce > 30)
                {
                    // Above 30 the aircraft climbs EngineForce/10 units per second. Below 30 it
                    // sinks by the same formula, so 20 sinks 2 units per second and 0 holds still.
                    // Exactly 30 moves it neither way.
                    transform.position = transform.position + Vector3.up * Time.deltaTime * AirInfo.EngineForce / 10;
                }
                //we dont have a lift
                if (AirInfo.EngineForce < 30)
                {
                    transform.position = transform.position - Vector3.up * Time.deltaTime * AirInfo.EngineForce / 10;
                }

                // Gravity is on below 30 and off from 30 up, so the lift above carries the
                // altitude.
                if (AirInfo.EngineForce < 30)
                {
                    Settings.rb.useGravity = true;
                }
                else
                {
                    Settings.rb.useGravity = false;
                }

                // The horizontal input is halved and the vertical input is full, each read from
                // the Input Manager axes named in Keyboard.
                Keyboard.hMove.x = Input.GetAxis(Keyboard.horizontalAxis) / 2.0f;
                Keyboard.hMove.y = Input.GetAxis(Keyboard.verticalAxis);
                //Weapons
                if (Input.GetMouseButton(0))
                {
                    // Left mouse fires the selected slot. The gun fires only when its AttackRange
                    // exceeds the last TargetDistance, which keeps its old value while there is no
                    // target.
                    if (weapons.indexWps == 1)
                    {
                        if (weapons.Gun)
                        {
                            if (weapons.Gun.AttackRange > TargetInfo.TargetDistance)
                            {
                                weapons.Gun.fire = true;
                            }
                        }
                    }
                    if (weapons.indexWps == 2)
                    {
                        if (weapons.Missiles)
                        {
                            weapons.Missiles.fire = true;
                        }
                    }
                    if (weapons.indexWps == 3)
                    {
                        if (weapons.Bombs)
                        {
                            weapons.Bombs.fire = true;
                        }
                    }
                }
                else
                {
                    // Releasing the button clears fire on all three weapons.
                    if (weapons.Gun)
                    {
                        weapons.Gun.fire = false;
                    }
                    if (weapons.Missiles)
                    {
                        weapons.Missiles.fire = false;
                    }
                    if (weapons.Bombs)
                    {
                        weapons.Bombs.fire = false;
                    }
                }

                // Maps the selected slot to the displayed weapon kind.
                if (weapons.indexWps == 0)
                {
                    weapons.WepType = weapon.None;
                }
                if (weapons.indexWps == 1)
                {
                    weapons.WepType = weapon.Gun;
                }
                if (weapons.indexWps == 2)
                {
                    weapons.WepType = weapon.Missiles;
                }
                if (weapons.indexWps == 3)
                {
                    weapons.WepType = weapon.Bombs;
                }
                if (Input.GetAxis("Mouse ScrollWheel") > 0f) // forward
                {
                    // Each scroll notch moves one slot, clamped at both ends.
                    weapons.indexWps = weapons.indexWps + 1;
                    if (weapons.indexWps > 3)
                    {
                        weapons.indexWps = 3;
                    }
                }
                else if (Input.GetAxis("Mouse ScrollWheel") < 0f) // backwards
                {

                    weapons.indexWps = weapons.indexWps - 1;
                    if (weapons.indexWps < 0)
                    {
                        weapons.indexWps = 0;
                    }
                }

                // Helicopters move by physics force and torque and tilt with input. Jets translate
                // forward at twice Speed per second and tilt with input.
                if (type == Type.Helicopter)
                {
                    MoveProcess();
                    TiltProcess();
                }
                if (type == Type.JetFigther)
                {
                    transform.Translate(Vector3.forward * Time.deltaTime * Settings.Speed * 2);

                    TiltProcessAir();
                }
            }
            RaycastHit hit;

            // Forward ray with no length limit on all layers. RayHit keeps its previous value when
            // nothing is hit.
            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit))
            {
                if (hit.transform == TargetInfo.Target)
                {
                    TargetInfo.RayHit = true;

                    print("We hit: " + hit.transform.gameObject.tag);
                }
                else
                {
                    TargetInfo.RayHit = false;

                }

            }

            // Low fuel sends the AI to Land every frame. Land hands over to Idle once FuelLow
            // clears.
            if (Sensors.FuelLow && control == Control.AI)
            {
                AirInfo.mode = Mode.Land;
            }

            // Rotors, target wiring, aim flags and sound all need the engine on.
            if (Sensors.Engine)
            {
                //Start rotors

                if (Helicoper.MainRotor)
                {
                    // Above 30 the solid rotor is hidden and the blur spins. Otherwise the solid
                    // rotor spins. The spin is EngineForce degrees per frame about the chosen
                    // local axis, so 50 at 60 fps is 3000° per second.
                    if (AirInfo.EngineForce > 30)
                    {
                        Helicoper.MainRotor.SetActive(false);
                        if (Helicoper.BlurMainRotor)
                        {
                            Helicoper.BlurMainRotor.SetActive(true);
                            if (Helicoper.RotorAngleBM == RotorAngle.X)
                            {
                                Helicoper.BlurMainRotor.transform.Rotate(AirInfo.EngineForce, 0, 0, Space.Self);
                            }
                            if (Helicoper.RotorAngleBM == RotorAngle.Y)
                            {
                                Helicoper.BlurMainRotor.transform.Rotate(0, AirInfo.EngineForce, 0, Space.Self);
                            }
                            if (Helicoper.RotorAngleBM == RotorAngle.Z)
                            {
                                Helicoper.BlurMainRotor.transform.Rotate(0, 0, AirInfo.EngineForce, Space.Self);
                            }
                        }

                    }
                    else
                    {
                        Helicoper.MainRotor.SetActive(true);
                        if (Helicoper.BlurMainRotor)
                        {
                            Helicoper.BlurMainRotor.SetActive(false);
                        }


                        if (Helicoper.RotorAngleM == RotorAngle.X)
                        {
                            Helicoper.MainRotor.transform.Rotate(AirInfo.EngineForce, 0, 0, Space.Self);
                        }
                        if (Helicoper.RotorAngleM == RotorAngle.Y)
                        {
                            Helicoper.MainRotor.transform.Rotate(0, AirInfo.EngineForce, 0, Space.Self);
                        }
                        if (Helicoper.RotorAngleM == RotorAngle.Z)
                        {
                            Helicoper.MainRotor.transform.Rotate(0, 0, AirInfo.EngineForce, Space.Self);
                        }

                    }
                }

                if (Helicoper.RearRotor)
                {
                    // The rear rotor follows the same threshold, with its own axis settings.
                    if (AirInfo.EngineForce > 30)
                    {
                        Helicoper.RearRotor.SetActive(false);
                        if (Helicoper.BlurRearRotor)
                        {
                            Helicoper.BlurRearRotor.SetActive(true);
                            if (Helicoper.RotorAngleBR == RotorAngle.X)
                            {
                                Helicoper.BlurRearRotor.transform.Rotate(AirInfo.EngineForce, 0, 0, Space.Self);
                            }
                            if (Helicoper.RotorAngleBR == RotorAngle.Y)
                            {
                                Helicoper.BlurRearRotor.transform.Rotate(0, AirInfo.EngineForce, 0, Space.Self);
                            }
                            if (Helicoper.RotorAngleBR == RotorAngle.Z)
                            {
                                Helicoper.BlurRearRotor.transform.Rotate(0, 0, AirInfo.EngineForce, Space.Self);
                            }
                        }
                    }
                    else
                    {
                        Helicoper.RearRotor.SetActive(true);
                        if (Helicoper.BlurRearRotor)
                        {
                            Helicoper.BlurRearRotor.SetActive(false);
                        }

                        if (Helicoper.RotorAngleR == RotorAngle.X)
                        {
                            Helicoper.RearRotor.transform.Rotate(AirInfo.EngineForce, 0, 0, Space.Self);
                        }
                        if (Helicoper.RotorAngleR == RotorAngle.Y)
                        {
                            Helicoper.RearRotor.transform.Rotate(0, AirInfo.EngineForce, 0, Space.Self);
                        }
                        if (Helicoper.RotorAngleR == RotorAngle.Z)
                        {
                            Helicoper.RearRotor.transform.Rotate(0, 0, AirInfo.EngineForce, Space.Self);
                        }

                    }
                }


                if (TargetInfo.Target)
                {
                    if (type == Type.JetFigther || type == Type.Helicopter)
                    {
                        // TargetDistance is refreshed only here, so it needs the engine on and a
                        // jet or helicopter with a target.
                        TargetInfo.TargetPosition = TargetInfo.Target.transform.position;
                        TargetInfo.TargetDistance = Vector3.Distance(TargetInfo.TargetPosition, transform.position);

                        //Attach target to weapons
                        if (weapons.Gun)
                        {
                            weapons.Gun.Target = TargetInfo.Target.transform;
                        }
                        if (weapons.Missiles)
                        {
                            weapons.Missiles.Target = TargetInfo.Target.transform;
                        }
                        if (weapons.Bombs)
                        {
                            weapons.Bombs.Target = TargetInfo.Target.transform;
                        }
                    }

                }
                // An aim under 4° sets Shooting and the gun's in-range flag. Combat, later this
                // frame, may overwrite both.
                if (weapons.Gun || weapons.Missiles || weapons.Bombs)
                {
                    if (TargetInfo.angleOfAttack.y < 4)
                    {
                        Sensors.Shooting = true;

                        if (weapons.Gun)
                        {
                            weapons.Gun.EnemyInRange = true;
                        }
                    }
                    else
                    {
                        Sensors.Shooting = false;

                        if (weapons.Gun)
                        {
                            weapons.Gun.EnemyInRange = false;
                        }

                    }
                }


                if (Settings.EngineSound)
                {
                    // Volume is Speed / 25 capped at 1, so Speed 10 gives 0.4 and anything from 25
                    // up is full volume.
                    Settings.EngineSound.volume = (Settings.Speed / 25);

                    if (Settings.EngineSound.volume > 1)
                    {
                        Settings.EngineSound.volume = 1;
                    }
                }

                // An AI with no target falls back to Waypoint unless fuel is low.
                if (TargetInfo.Target == null && !Sensors.FuelLow && control == Control.AI)
                {
                    AirInfo.mode = Mode.Waypoint;
                }
            }
            // In Waypoint mode the current waypoint becomes the goal, and its distance is measured
            // before the switch decides whether to advance.
            if (Waypoint.waypointmp && AirInfo.mode == Mode.Waypoint && control == Control.AI)
            {
                Waypoint.WayDistance = Vector3.Distance(Waypoint.waypointmp.transform.position, transform.position);
                Settings.PositionTarget = Waypoint.waypointmp.transform.position;

            }

            if (control == Control.AI)
            {
                TargetBehaviorCal();
            }

            //weapons
            if (weapons.Gun)
            {
                // Ammo caches refresh each frame, but only from active, enabled weapons. A
                // disabled weapon keeps its last count.
                if (weapons.Gun.isActiveAndEnabled)
                {
                    weapons.GunAmmo = weapons.Gun.numberOfBullets;
                }
            }

            if (weapons.Missiles)
            {
                if (weapons.Missiles.isActiveAndEnabled)
                {
                    weapons.MissileAmmo = weapons.Missiles.numberOfBullets;
                }
            }

            if (weapons.Bombs)
            {
                if (weapons.Bombs.isActiveAndEnabled)
                {
                    weapons.BombsAmmo = weapons.Bombs.numberOfBullets;
                }
            }


            switch (AirInfo.mode)
            {
                case Mode.Waypoint:
                    {
                        if (TargetInfo.Target)
                        {
                            // Jet: see the existing comment on the window. The angle is refreshed
                            // here too, so Waypoint mode keeps angleOfAttack current.
                            if (type == Type.JetFigther && !Sensors.FuelLow)
                            {
                                // Combat starts only inside the attack range window, with some
                                // ammo left and AI control.
                                if (TargetInfo.TargetDistance < targetSet.AttackRangeMax && TargetInfo.TargetDistance > targetSet.AttackRangeMin &&
                                    (weapons.GunAmmo != 0 || weapons.MissileAmmo != 0 || weapons.BombsAmmo != 0) && control == Control.AI)
                                {
                                    AirInfo.mode = Mode.Combat;
                                    targetSet.timestatetemp = Time.time;
                                }
                                else
                                {
                                    AirInfo.mode = Mode.Waypoint;
                                }
                                Vector3 fwd = transform.TransformDirection(Vector3.forward) * Time.time;
                                float angleofattack = Vector3.Angle(TargetInfo.Target.transform.position - transform.position, fwd);
                                TargetInfo.angleOfAttack.y = angleofattack;
                            }
                            // Helicopter: needs only a distance under AttackRangeMax, some ammo
                            // and the nose within 10° of the target. There is no minimum distance
                            // and no AI check.
                            if (TargetInfo.Target && type == Type.Helicopter && !Sensors.FuelLow)
                            {
                                Vector3 fwd = transform.TransformDirection(Vector3.forward) * Time.time;
                                float angleofattack = Vector3.Angle(TargetInfo.Target.transform.position - transform.position, fwd);
                                TargetInfo.angleOfAttack.y = angleofattack;
                                if (TargetInfo.TargetDistance < targetSet.AttackRangeMax &&
                                    (weapons.GunAmmo != 0 || weapons.MissileAmmo != 0 || weapons.BombsAmmo != 0) && angleofattack < 10)
                                {
                                    AirInfo.mode = Mode.Combat;
                                    targetSet.timestatetemp = Time.time;
                                }
                                else
                                {
                                    AirInfo.mode = Mode.Waypoint;
                                }
                            }
                        }


                        if (Waypoint.waypointmp)
                        {
                            // d starts at the current sibling index and is used as an array index,
                            // which matches because the array was filled in sibling order.
                            int d = Waypoint.currentWaypoint;
                            int passes = 0;
                            // Advances while the waypoint is within NextWayDistance. Each pass
                            // measures the new waypoint, so the loop stops at the first one far
                            // enough away, or after one pass per waypoint.
                            while (Waypoint.NextWayDistance > Waypoint.WayDistance && passes < Waypoint.waypoints.Length)
                            {
                                passes++;
                                // Wraps to 0 past the end. With 4 children and the current index
                                // at 3, pass 1 selects 3 again, and pass 2 wraps d to 0 and
                                // selects child 0.
                                if (Waypoint.waypoints.Length <= d)
                                {
                                    d = 0;
                                }
                                // At index 0, d is stepped before use, so the first pass moves to
                                // child 1 instead of reselecting 0.
                                if (Waypoint.currentWaypoint == 0)
                                {
                                    d = (d + 1) % Waypoint.waypoints.Length;
                                }

                                int siblingIndex = Waypoint.waypoints[d].transform.transform.GetSiblingIndex();
                                Waypoint.currentWaypoint = siblingIndex;

                                Waypoint.waypointmp = Waypoint.waypoints[d];
                                Waypoint.WaypointPosition = Waypoint.waypoints[d].transform.position;
                                Waypoint.WayDistance = Vector3.Distance(Waypoint.WaypointPosition, transform.position);
                                d = d + 1;
                            }
                        }
                    }
                    break;
                // Idle lasts one frame: it goes straight back to Waypoint.
                case Mode.Idle:
                    AirInfo.mode = Mode.Waypoint;
                    targetSet.timestatetemp = Time.time;
                    break;
                case Mode.Land:
                    {
                        // Speed drops by height/1000 per frame, so 200 units up removes 0.2 per
                        // frame. The last step can leave Speed just below zero.
                        if (Settings.Speed > 0)
                        {
                            Settings.Speed = Settings.Speed - ((AirInfo.height) / 1000);
                        }
                        // Land ends through Idle once FuelLow clears. Update keeps re-entering
                        // Land while it is set.
                        if (!Sensors.FuelLow && control == Control.AI)
                        {
                            AirInfo.mode = Mode.Idle;
                        }
                    }
                    break;
                case Mode.Combat:
                    {
                        if (control == Control.AI)
                        {
                            // Aims at the target. .x holds the plain nose angle, and .y holds the
                            // same angle plus deltagun for a gun of type guns; a deltagun of 1.2
                            // makes the gun need 1.2° more alignment.
                            if (TargetInfo.Target)
                            {
                                Vector3 TargPosDistance = TargetInfo.Target.transform.position - transform.position;

                                Vector3 fwd = transform.TransformDirection(Vector3.forward) * Time.time;
                                float fAngl = Vector3.Angle(TargPosDistance, transform.forward);
                                Sensors.Engine = true;

                                float angleofattack = Vector3.Angle(TargPosDistance, fwd);
                                TargetInfo.angleOfAttack.x = fAngl;
                                TargetInfo.angleOfAttack.y = angleofattack;
                                if (weapons.Gun)
                                {
                                    if (weapons.Gun.type == LorriRo.Weapon.gun.guns)
                                    {
                                        TargetInfo.angleOfAttack.y = angleofattack + weapons.deltagun;
                                    }
                                    else
                                    {
                                        TargetInfo.angleOfAttack.y = angleofattack;
                                    }
                                }

                                // Here the gun needs under 1° and missiles under 4° to be in
                                // range. The gun attack block below may set the gun's flag again
                                // with a 10° cone.
                                if (weapons.Gun)
                                {
                                    if (TargetInfo.angleOfAttack.y < 1)
                                    {
                                        weapons.Gun.EnemyInRange = true;
                                    }
                                    else
                                    {
                                        weapons.Gun.EnemyInRange = false;
                                    }
                                }
                                if (weapons.Missiles)
                                {
                                    if (TargetInfo.angleOfAttack.y < 4)
                                    {
                                        weapons.Missiles.EnemyInRange = true;
                                    }
                                    else
                                    {
                                        weapons.Missiles.EnemyInRange = false;

                                    }
                                }

                                // The goal is the target itself, for FixedUpdate's steering.
                                Settings.PositionTarget = TargetInfo.Target.transform.position;


                                if (type == Type.JetFigther)
                                {
                                    // A jet leaves for Turn when outside the height window or
                                    // outside the attack range window. For example, a target
                                    // closing under 75 units triggers a turn away.
                                    if (AirInfo.height < Settings.heightMin ||
                                        AirInfo.height > Settings.heightMax
                                        ||
                                        TargetInfo.TargetDistance < targetSet.AttackRangeMin
                                        ||
                                        TargetInfo.TargetDistance > targetSet.AttackRangeMax)
                                    {
                                        turnPosition();

                                    }
                                    else
                                    {
                                        AirInfo.mode = Mode.Combat;

                                    }




                                }
                            }
                            else
                            {
                                // The target is gone, so the AI returns to the route.
                                AirInfo.mode = Mode.Waypoint;
                                targetSet.timestatetemp = Time.time;
                            }
                        }

                        //drop of target  /no target/ ammo  out of ammo
                        if (!weapons.Gun && !weapons.Missiles && !weapons.Bombs)
                        {
                            // With no weapon assigned, the AI returns to Waypoint and return ends
                            // this Update.
                            AirInfo.mode = Mode.Waypoint;
                            return;
                        }

                        //Gun Attack
                        if (weapons.Gun)
                        {
                            if (weapons.Gun.isActiveAndEnabled)
                            {

                                // The gun attacks only in Combat with cached ammo. In range and
                                // within 10°, it drops the goal by Speed/3 below the target, so at
                                // Speed 60 it aims 20 units low.
                                if (weapons.Gun != null && weapons.GunAmmo != 0 && AirInfo.mode == Mode.Combat)
                                {
                                    weapons.GunAmmo = weapons.Gun.numberOfBullets;

                                    if (weapons.Gun.AttackRange > TargetInfo.TargetDistance)
                                    {
                                        if (TargetInfo.angleOfAttack.y < 10)
                                        {
                                            weapons.WepType = weapon.Gun;
                                            weapons.Gun.EnemyInRange = true;
                                            Sensors.Shooting = true;
                                            Settings.PositionTarget.y = Settings.PositionTarget.y - Settings.Speed / 3;


                                        }
                                        else
                                        {
                                            weapons.WepType = weapon.None;
                                            weapons.Gun.EnemyInRange = false;
                                            Sensors.Shooting = false;
                                        }
                                    }



                                }
                            }
                        }

                        //Mlissiles
                        if (weapons.Missiles != null && weapons.MissileAmmo != 0 && AirInfo.mode == Mode.Combat && weapons.Missiles.isActiveAndEnabled && TargetInfo.angleOfAttack.y < 10 && control == Control.AI)
                        {
                            // Missiles: AI only, within 10° to enter this block and within 5° to
                            // fire, with AttackRange above the distance. The ammo cache is
                            // refreshed first.
                            weapons.MissileAmmo = weapons.Missiles.numberOfBullets;


                            if (weapons.Missiles.AttackRange > TargetInfo.TargetDistance)
                            {
                                if (TargetInfo.angleOfAttack.y < 5)
                                {
                                    weapons.WepType = weapon.Missiles;
                                    weapons.Missiles.EnemyInRange = true;
                                    Sensors.Shooting = true;
                                }
                                else
                                {
                                    weapons.WepType = weapon.None;
                                    weapons.Missiles.EnemyInRange = false;
                                    Sensors.Shooting = false;
                                }
                            }
                        }

                        //Bombs
                        if (weapons.Bombs != null && weapons.BombsAmmo != 0 && AirInfo.mode == Mode.Combat && weapons.Bombs.isActiveAndEnabled && TargetInfo.targetType == TargetType.Static && TargetInfo.angleOfAttack.y < 4 && control == Control.AI)
                        {
                            // Bombs need a Static target, an aim within 4° and AttackRange above
                            // the distance.
                            weapons.BombsAmmo = weapons.Bombs.numberOfBullets;


                            if (weapons.Bombs.AttackRange > TargetInfo.TargetDistance)
                            {
                                if (TargetInfo.angleOfAttack.y < 4)
                                {
                                    weapons.WepType = weapon.Bombs;
                                    weapons.Bombs.EnemyInRange = true;
                                    Sensors.Shooting = true;
                                }
                                else
                                {
                                    weapons.WepType = weapon.None;
                                    weapons.Bombs.EnemyInRange = false;
                                    Sensors.Shooting = false;
                                }
                            }
                        }

                    }
                    break;
                case Mode.Turn:
                    {
                        // The goal's rounded height minus the terrain height under the aircraft,
                        // or the raw goal y without terrain.
                        float deltaheight;

                        if (Terrain.activeTerrain)
                        {
                            deltaheight = Mathf.Round(Settings.PositionTarget.y) - Terrain.activeTerrain.SampleHeight(transform.position);
                        }
                        else
                        {
                            deltaheight = Settings.PositionTarget.y;
                        }


                        if (TargetInfo.targetType == TargetType.Static)
                        {
                            Vector3 fwd = transform.TransformDirection(Vector3.forward) * Time.time;
                            float angleofattack = Vector3.Angle(TargetInfo.Target.transform.position - transform.position, fwd);
                            TargetInfo.angleOfAttack.y = angleofattack;
                            //Aircraft attack to ground target

                            targetSet.directionTurn.y = 0;
                            if (Settings.RealBehavior)
                            {
                                // Moves the goal SpeedRate units per frame along forward plus
                                // directionTurn, with y zeroed for ground targets, so the aircraft
                                // flies outward. At SpeedRate 10 the goal moves 10 units per
                                // frame.
                                Settings.PositionTarget = Settings.PositionTarget + (transform.forward + targetSet.directionTurn) * Settings.SpeedRate;
                            }

                            Settings.PositionTarget.y = deltaheight;
                            // Keeps the goal height tied to the terrain-relative height plus half
                            // the Speed.
                            Settings.PositionTarget.y = Settings.PositionTarget.y + (Settings.Speed / 2);


                            //Chance the  direction to shoot
                            if (TargetInfo.TargetDistance > targetSet.AttackGndRangeMin + Random.Range(100, 300)  && !Sensors.FuelLow)
                            {
                                // Combat resumes once the ground target is farther than
                                // AttackGndRangeMin plus a fresh random 100 to 299 each frame.
                                // With the default 175 that is 275 to 474 units.
                                targetSet.timestatetemp = Time.time;
                                AirInfo.mode = Mode.Combat;

                            }
                        }
                        //Aircraft attack to Air target
                        if (TargetInfo.targetType == TargetType.Dynamic)
                        {
                            Vector3 fwd = transform.TransformDirection(Vector3.forward) * Time.time;
                            float angleofattack = Vector3.Angle(TargetInfo.Target.transform.position - transform.position, fwd);
                            TargetInfo.angleOfAttack.y = angleofattack;

                            if (Settings.RealBehavior)
                            {
                                // Air target: the goal moves the same way, with a height of
                                // terrain-relative height plus the full Speed.
                                Settings.PositionTarget = Settings.PositionTarget + (transform.forward + targetSet.directionTurn) * Settings.SpeedRate;
                                Settings.PositionTarget.y = deltaheight;
                                Settings.PositionTarget.y = Settings.PositionTarget.y + Settings.Speed;
                            }


                            if (TargetInfo.Target == null && !Sensors.FuelLow)
                            {
                                AirInfo.mode = Mode.Waypoint;
                            }

                            //Chance the  direction to shoot
                            if (AirInfo.height > Settings.heightMin || AirInfo.height < Settings.heightMax)
                            {
                                // Re-engages beyond AttackRangeMin plus a random 50 to 149, which
                                // is 125 to 224 units with the default 75.
                                if (TargetInfo.TargetDistance > targetSet.AttackRangeMin + Random.Range(50, 150)  && !Sensors.FuelLow)
                                {
                                    targetSet.timestatetemp = Time.time;
                                    AirInfo.mode = Mode.Combat;

                                }
                            }
                            else
                            {
                                AirInfo.mode = Mode.Turn;

                            }
                        }
                    }
                    break;
                case Mode.TakeOff:
                    {
                        Sensors.Engine = true;
                        // With no active terrain, world y is taken as the height.
                        AirInfo.height = Terrain.activeTerrain ? Mathf.Round(transform.position.y) - Terrain.activeTerrain.SampleHeight(transform.position) : transform.position.y;

                        // A jet rolls forward at twice Speed, gaining 0.1 Speed per frame until
                        // Speed is over 20. After that it lerps toward mainRot and pitches the
                        // nose up each frame by an amount proportional to Speed. The transport
                        // below does the same.
                        if (type == Type.JetFigther)
                        {
                            transform.Translate(Vector3.forward * Time.deltaTime * Settings.Speed * 2);

                            if (Settings.Speed > 20)
                            {
                                Settings.rb.rotation = Quaternion.Lerp(Settings.rb.rotation, Settings.mainRot, Time.fixedDeltaTime * Settings.RotationSpeed);
                                Vector3 relativePosition = transform.InverseTransformPoint(0, transform.position.y + 45, 0).normalized;
                                Settings.rb.rotation *= Quaternion.Euler(-relativePosition.y * Settings.Speed * 1.5f, 0, 0);
                            }
                            else
                            {
                                if (Settings.Speed < Settings.SpeedMax)
                                {
                                    Settings.Speed = Settings.Speed + 0.1f;
                                }
                            }
                        }
                        if (type == Type.Transport)
                        {
                            transform.Translate(Vector3.forward * Time.deltaTime * Settings.Speed * 2);


                            if (Settings.Speed > 20)
                            {
                                Settings.rb.rotation = Quaternion.Lerp(Settings.rb.rotation, Settings.mainRot, Time.fixedDeltaTime * Settings.RotationSpeed);
                                Vector3 relativePosition = transform.InverseTransformPoint(0, transform.position.y + 45, 0).normalized;
                                Settings.rb.rotation *= Quaternion.Euler(-relativePosition.y * Settings.Speed * 1.5f, 0, 0);
                            }
                            else
                            {
                                if (Settings.Speed < Settings.SpeedMax)
                                {
                                    Settings.Speed = Settings.Speed + 0.1f;
                                }
                            }
                        }
                        if ((type == Type.Helicopter))
                        {
                            if (type == Type.Helicopter)
                            {

                                // The helicopter spools EngineForce by 0.1 per frame and rises 1
                                // unit per second once past 30. From 0 at 60 fps that takes 5 s.
                                AirInfo.EngineForce = AirInfo.EngineForce + 0.1f;
                                if (AirInfo.EngineForce > 30)
                                {

                                    transform.position = transform.position + Vector3.up * Time.deltaTime;
                                }

                            }

                        }

                        //Stop takeOff
                        if (AirInfo.height > 10)
                        {
                            // Above 10 units the gears come up. Idle then hands over to Waypoint
                            // on the next frame.
                            Sensors.Gears = false;
                            AirInfo.mode = Mode.Idle;

                        }
                    }
                    break;

            }

        }



        /// <summary>
        /// Helicopter attack spacing. Inside AttackRangeMin it enables gravity and, when also
        /// outside the height window, changes speed and starts a Turn. Farther out it brakes by
        /// SpeedRate per second, disables gravity and, when outside the height window, picks a wide
        /// random offset. It marks attacking and returns true on every path.
        /// </summary>
        bool shootTarget(Vector3 targetPos)
        {
            /*normalized*/
            Vector3 targetDir = (targetPos - transform.position).normalized;

            float distance = Vector3.Distance(targetPos, transform.position);
            targetSet.attacking = true;

            if (type == Type.Helicopter)
            {
                if (distance < targetSet.AttackRangeMin  && !Sensors.FuelLow)
                {

                    Settings.rb.useGravity = true;

                    //Ground target
                    if (TargetInfo.targetType == TargetType.Static)
                    {

                        if (AirInfo.height < Settings.heightMin || AirInfo.height > Settings.heightMax)
                        {
                            Settings.Speed = Settings.Speed - Time.fixedDeltaTime * Settings.SpeedRate;
                            turnPosition();
                        }
                    }
                    //Fly target
                    if (TargetInfo.targetType == TargetType.Dynamic)
                    {
                        if (AirInfo.height < Settings.heightMin || AirInfo.height > Settings.heightMax)
                        {
                            Settings.Speed = Settings.Speed + Time.fixedDeltaTime * Settings.SpeedRate;
                            turnPosition();
                        }
                    }
                }
                else
                {
                    // A Speed at or below 0, or low fuel, sets Speed straight to 0.
                    if (Settings.Speed > 0 && !Sensors.FuelLow)
                    {
                        Settings.Speed = Settings.Speed - Time.fixedDeltaTime * Settings.SpeedRate;
                        Settings.rb.useGravity = false;
                        if (AirInfo.height < Settings.heightMin || AirInfo.height > Settings.heightMax)
                        {
                            turnPositionDn();
                        }
                    }
                    else
                    {
                        Settings.Speed = 0;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Picks a random offset with each axis 0, 1 or 2 (integer Random.Range excludes the max),
        /// switches to Turn and clears attacking.
        /// </summary>
        void turnPosition()
        {
            targetSet.directionTurn = new Vector3(Random.Range(-1, 2) + 1, Random.Range(-1, 2) + 1, Random.Range(-1, 2) + 1);
            AirInfo.mode = Mode.Turn;
            targetSet.timestatetemp = Time.time;
            targetSet.attacking = false;
        }
        /// <summary>
        /// Same as turnPosition but with axes from 0 to 30, and it leaves the mode unchanged.
        /// </summary>
        void turnPositionDn()
        {
            targetSet.directionTurn = new Vector3(Random.Range(-1, 30) + 1, Random.Range(-1, 30) + 1, Random.Range(-1, 30) + 1);
            targetSet.timestatetemp = Time.time;
            targetSet.attacking = false;
        }
        /// <summary>
        /// Axes from 11 to 30, with the mode unchanged.
        /// </summary>
        void turnPositionChase()
        {
            targetSet.directionTurn = new Vector3(Random.Range(10, 30) + 1, Random.Range(10, 30) + 1, Random.Range(10, 30) + 1);
            targetSet.timestatetemp = Time.time;
            targetSet.attacking = false;
        }


        /// <summary>
        /// Eases Speed toward SpeedMax by 10 × deltaTime of the gap per call, which is about a
        /// sixth of the gap per frame at 60 fps.
        /// </summary>
        public void SpeedUp()
        {
            Settings.Speed = Mathf.Lerp(Settings.Speed, Settings.SpeedMax, Time.deltaTime * 10);
        }

        /// <summary>
        /// Compares squared distances, which keeps the same order as real distances without square
        /// roots. Target is overwritten at each new best, so it ends on the closest object. With no
        /// tagged objects the loop does not run, Target keeps its old value, and null is returned.
        /// </summary>
        public GameObject FindClosestEnemy()
        {

            if (targetSet.TargetTag == "")
            {
                targetSet.TargetTag = "Enemy";
            }
            if (targetSet.TargetTag != "")
            {

              TargetInfo.Targets = GameObject.FindGameObjectsWithTag(targetSet.TargetTag);


            }

            GameObject closest = null;
            float distance = Mathf.Infinity;
            Vector3 position = transform.position;
            foreach (GameObject go in TargetInfo.Targets)
            {
                Vector3 diff = go.transform.position - position;
                float curDistance = diff.sqrMagnitude;
                if (curDistance < distance)
                {
                    closest = go;
                    distance = curDistance;
                    TargetInfo.Target = closest;
                }
            }
            return closest;
        }



        /// <summary>
        /// Only resolves the base by tag. It does not rebuild the waypoint array.
        /// </summary>
        void FindClosestWaypoint()
        {
            if (Waypoint.WaypointBase == null)
            {
                Waypoint.WaypointBase = GameObject.FindWithTag("Waypoint");
            }
        }

        /// <summary>
        /// Points waypointmp, currentWaypoint and WaypointPosition at the child with the smallest
        /// squared distance. The strict comparison means the earlier child wins a tie. An empty
        /// array leaves them unchanged.
        /// </summary>
        void FindNearWay()
        {
            float distance = Mathf.Infinity;
            Vector3 position = transform.position;
            foreach (GameObject go in Waypoint.waypoints)
            {
                Vector3 diff = go.transform.position - position;
                float curDistance = diff.sqrMagnitude;


                if (curDistance < distance)
                {
                    GameObject closest = go;
                    Waypoint.waypointmp = go;
                    distance = curDistance;
                    int siblingIndex = closest.transform.transform.GetSiblingIndex();
                    Waypoint.currentWaypoint = siblingIndex;
                    Waypoint.WaypointPosition = Waypoint.waypointmp.transform.position;


                }
            }
        }

        void OnCollisionEnter(Collision hit)
        {
            Debugger.Log("Hit" + AirInfo.Health);
            // Each contact removes the relative impact speed from Health, so a 40 units/s hit
            // takes 100 down to 60.
            if (AirInfo.Health > 0)
            {
                float force = hit.relativeVelocity.magnitude;
                AirInfo.Health = AirInfo.Health - force;
            }
            // Touching an object tagged Terrain destroys the aircraft whatever its Health.
            if (AirInfo.Health <= 0 || hit.gameObject.tag == "Terrain")
            {
                AirInfo.Health = 0;
                Death();
            }
        }

        /// <summary>
        /// Spawns Explode at the current pose if one is set, then destroys this GameObject. Unity
        /// carries out the destroy after the current frame's update.
        /// </summary>
        void Death()
        {
            if (effects.Explode)
            {
                Instantiate(effects.Explode, transform.position, transform.rotation);

            }
            Debugger.Log(transform + "Dead");
            Destroy(gameObject);
        }
        /// <summary>
        /// Helicopter visual tilt. hTilt eases toward input × tilt force by deltaTime per frame,
        /// then sets the local rotation from it while keeping the current yaw. Full forward aims
        /// for ForwardTiltForce degrees of pitch, 20 by default.
        /// </summary>
        void TiltProcess()
        {
            //tilt for Helicopters
            Keyboard.hTilt.x = Mathf.Lerp(Keyboard.hTilt.x, Keyboard.hMove.x * Keyboard.TurnTiltForce, Time.deltaTime);
            Keyboard.hTilt.y = Mathf.Lerp(Keyboard.hTilt.y, Keyboard.hMove.y * Keyboard.ForwardTiltForce, Time.deltaTime);
            // Writes the transform directly, replacing any pitch or roll the physics had given the
            // body.
            Settings.rb.transform.localRotation = Quaternion.Euler(Keyboard.hTilt.y, Settings.rb.transform.localEulerAngles.y, -Keyboard.hTilt.x);
        }

        /// <summary>
        /// A variant with inverted pitch that also lerps the Rigidbody toward mainRot and then
        /// nudges it by the local direction to positionTarget, 5° per unit of y and 10° per unit of
        /// x.
        /// </summary>
        void TiltProcess2()
        {

            //tilt for Helicopters
            Keyboard.hTilt.x = Mathf.Lerp(Keyboard.hTilt.x, Keyboard.hMove.x * Keyboard.TurnTiltForce, Time.deltaTime);
            Keyboard.hTilt.y = Mathf.Lerp(Keyboard.hTilt.y, -Keyboard.hMove.y * Keyboard.ForwardTiltForce, Time.deltaTime);
            Settings.rb.transform.localRotation = Quaternion.Euler(-Keyboard.hTilt.y, Settings.rb.transform.localEulerAngles.y, -Keyboard.hTilt.x);

            float turnToSpeed = Keyboard.TurnForce;
            float moveX = Mathf.Lerp(Keyboard.hMove.x, Keyboard.hMove.x * (Keyboard.turnTiltForcePercent - Mathf.Abs(Keyboard.hMove.y)), Mathf.Max(0, Keyboard.hMove.y));

            Settings.rb.rotation = Quaternion.Lerp(Settings.rb.rotation, Settings.mainRot, Time.fixedDeltaTime * (Settings.RotationSpeed * 0.05f));
            Vector3 relativePosition = transform.InverseTransformPoint(Settings.positionTarget).normalized;
            Settings.rb.rotation *= Quaternion.Euler((relativePosition.y) * 5, 0, (relativePosition.x) * 10);
        }

        /// <summary>
        /// Helicopter player movement. Yaw torque comes from smoothed turn input, and forward force
        /// comes from positive vertical input only, so reverse input adds no force. Both are scaled
        /// by mass, giving the same acceleration at any Mass.
        /// </summary>
        void MoveProcess()
        {
            float turnTo = Keyboard.TurnForce;
            float moveX = Mathf.Lerp(Keyboard.hMove.x, Keyboard.hMove.x * (Keyboard.turnTiltForcePercent - Mathf.Abs(Keyboard.hMove.y)), Mathf.Max(0, Keyboard.hMove.y));

            // hTurn eases toward moveX × TurnForce at TurnForce × step per call, so with TurnForce
            // 3 and a 0.02 s step it closes 6% of the gap each time.
            Keyboard.hTurn = Mathf.Lerp(Keyboard.hTurn, moveX * turnTo, Time.fixedDeltaTime * Keyboard.TurnForce);

            Settings.rb.AddRelativeTorque(0, Keyboard.hTurn * Settings.rb.mass, 0);

            //apply forward force
            Settings.rb.AddRelativeForce(Vector3.forward * (Mathf.Max(0, Keyboard.hMove.y * Keyboard.ForwardForce * Settings.rb.mass)));
        }

        /// <summary>
        /// Jet player tilt uses twice the helicopter's tilt targets, then adds the raw input in
        /// degrees each frame. Holding full forward therefore adds 1° of pitch per frame, and full
        /// turn adds 0.5° of roll, since the horizontal input is halved.
        /// </summary>
        void TiltProcessAir()
        {
            //Tilt for Air plane
            Keyboard.hTilt.x = Mathf.Lerp(Keyboard.hTilt.x, Keyboard.hMove.x * Keyboard.TurnTiltForce * 2, Time.deltaTime);
            Keyboard.hTilt.y = Mathf.Lerp(Keyboard.hTilt.y, Keyboard.hMove.y * Keyboard.ForwardTiltForce * 2, Time.deltaTime);
            Settings.rb.transform.localRotation = Quaternion.Euler(Keyboard.hTilt.y, Settings.rb.transform.localEulerAngles.y, -Keyboard.hTilt.x);

            Settings.rb.rotation *= Quaternion.Euler(Keyboard.hMove.y, 0, Keyboard.hMove.x);
        }
    }
}
