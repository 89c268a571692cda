/*
 * Drives an AI aircraft. Each frame, Update measures altitude, steps along a waypoint loop and
 * tracks a target through info. It then runs a state machine over info.AIstate (Patrol, Attacking,
 * Turn, TakeOff, Idle) that mostly rewrites PositionTarget and the speed values. FixedUpdate
 * steers the Rigidbody toward a smoothed copy of PositionTarget. With AutoPilot off, it instead
 * applies the pitch, roll and yaw set by AxisControl and TurnControl, and sets the velocity along
 * the nose. shootTarget decides whether the target lies ahead, then picks and fires a weapon from
 * IWeapons. Start fills StartSpeed, waypoints, IWeapons and rb, which the later calls read.
 */
using UnityEngine;

namespace LorriRo
{
	public class LorriRo2 : MonoBehaviour
	{
		[HideInInspector]
		public bool Active = true;
		[Header("Flight Settings")]
		public float SpeedMax = 155f;
		/// <summary>
		/// Below this height above ground, Update calls Turn every frame, except during TakeOff.
		/// </summary>
		public float LimitAlt = 55f;
		[HideInInspector]
		public float SpeedPitch = 2f;
		[HideInInspector]
		public float SpeedRoll = 1f;
		[HideInInspector]
		public float SpeedYaw = 0.5f;
		public float RotationSpeed = 0.5f;
		[HideInInspector]
		public bool DirectVelocity = true;
		[HideInInspector]
		public float DampingVelocity = 5f;
		private Quaternion mainRot = Quaternion.identity;
		[HideInInspector]
		private Vector3 positionTarget = Vector3.zero;
		[HideInInspector]
		public Vector2 LimitAxisControl = new Vector2(2f, 1f);
		[HideInInspector]
		public float Mass = 25f;
		private Vector3 myRotation = Vector3.zero;
		[Header("Health Settings")]
		public float HP = 100f;
		/// <summary>
		/// When the current waypoint is closer than this, Update advances to the next one.
		/// </summary>
		public float NextWayDistance = 100f;
		[HideInInspector]
		public float AttackDirection = 0.5f;
		[HideInInspector]
		public float DistanceLock = float.MaxValue;
		public float MaxAttackRange = 750f;
		public float MinAttackRange = 250f;
		/// <summary>
		/// The farthest the aircraft may get from BattlePosition before the Attacking and Turn
		/// states call gotoCenter.
		/// </summary>
		public float FlyDistance = 1000f;
		public bool AutoPilot = true;
		/// <summary>
		/// Added to info.Speed to give the flight velocity; FixedUpdate and SpeedUp ease it toward
		/// SpeedMax.
		/// </summary>
		private float MoveSpeed = 100f;
		[HideInInspector]
		public Vector3 PositionTarget = Vector3.zero;
		[Header("Aircraft Settings")]
		public Type type;
		[HideInInspector]
		private float StartSpeed;
		[HideInInspector]
		public float DampTarget;
		private float MoveSpeedTmp;
		[HideInInspector]
		public bool SimpleControl;
		[HideInInspector]
		public Rigidbody rb;
		[HideInInspector]
		public int WeaponsIndex;
		[HideInInspector]
		public int WeaponsType;
		public IWeapon[] IWeapons;
		[HideInInspector]
		public bool SelectWeapone;
		[HideInInspector]
		public bool FollowTarget;
		[HideInInspector]
		public Vector3 PositionTargetDelta;
		[HideInInspector]
		public float roll;
		[HideInInspector]
		public float pitch;
		[HideInInspector]
		public float yaw;
		private float rotationX;
		private float rotationZ;
		public GameObject WaypointBase;
		[HideInInspector]
		public int currentWaypoint;
		[HideInInspector]
		public GameObject waypointmp;
		[HideInInspector]
		public GameObject[] waypoints;
		[HideInInspector]
		public Vector3 WaypointPosition;
		[HideInInspector]
		public float WayDistance;
		public string[] TargetTag;
		[HideInInspector]
		public Vector3 angleOfAttack;
		[HideInInspector]
		public Vector3 StartPos;
		public bool FindEnemy = false;
		public GameObject Target;
		public float TimeToLock;
		[HideInInspector]
		public Vector3 BattlePosition;
		private float dot;
		/// <summary>
		/// The time stamp the Attacking state measures its timeouts from; Turn leaves it at zero.
		/// </summary>
		[HideInInspector]
		public float timestatetemp;
		private float timetolockcount;
		private bool attacking = false;
		private Vector3 directionTurn;
		private Vector3 targetpositionTemp;
		private AudioSource Source;
		private GameObject obj2;
		[HideInInspector]
		public bool Exp;
		public GameObject Smoke;
		public GameObject Explode;
		private int HitMis;
		public Info info;
		
		/// <summary>
		/// Runtime state shared by the AI states: altitude above terrain, cruise speed, current
		/// state, the target and how it moves, its distance, and the selected weapon's remaining
		/// bullets.
		/// </summary>
		[System.Serializable]
		public class Info
		{
			public float Alt;
			public float Speed = 120f;
			public State AIstate = State.Patrol;
			public TargetBehavior targetHavior;
			public GameObject Target;
			public float EnemyDistance;
			public int AmmoCount;
		}
		
		private void Start()
		{
			Source = GetComponent<AudioSource>();
			mainRot = base.transform.rotation;
			GetComponent<Rigidbody>().mass = Mass;
			// StartSpeed keeps the inspector cruise speed before the clamp below, and SpeedNormal
			// decays info.Speed back toward it.
			StartSpeed = info.Speed;
			// Random.Range with int arguments excludes the maximum, so DampTarget is 3 to 6 and
			// TimeToLock is 5 to 9 seconds.
			DampTarget = UnityEngine.Random.Range(3, 7);
			TimeToLock = UnityEngine.Random.Range(5, 10);
			// timetolockcount is set only here, so the Patrol lock check becomes true once
			// TimeToLock seconds have passed since Start, and stays true.
			timetolockcount = Time.time;
			FollowTarget = true;
			AutoPilot = true;
			timestatetemp = 0f;
			WeaponsIndex = 0;
			angleOfAttack.y = 10f;
			MoveSpeedTmp = SpeedMax;
			StartPos = base.transform.position;
			if (FindEnemy)
			{
				GetClosestEnemy();
			}
			// A weapon array assigned in the inspector is kept; an empty one is refilled from the
			// child IWeapon components.
			if (IWeapons.Length == 0)
			{
				IWeapons = GetComponentsInChildren<IWeapon>();
			}
			// BattlePosition is the spawn point. FlyDistance is measured from it, and
			// TargetBehaviorCal keeps PositionTarget at or above its height.
			BattlePosition = base.gameObject.transform.position;
			if (!rb)
			{
				rb = GetComponent<Rigidbody>();
			}
			if (info.Speed > SpeedMax)
			{
				info.Speed = SpeedMax;
			}
			if (WaypointBase)
			{
				// waypoints follow child order, so an array index equals that child's sibling
				// index, and the waypoint stepping in Update relies on this.
				waypoints = new GameObject[WaypointBase.transform.childCount];
				for (int i = 0; i < WaypointBase.transform.childCount; i++)
				{
					waypoints[i] = WaypointBase.transform.GetChild(i).gameObject;
				}
				FindNearWay();
			}
		}
		
		private void Update()
		{
			// Once deactivated, the AI stops; if HP is below zero, the nose keeps pitching down at
			// 5 degrees per second.
			if (!Active)
			{
				if (HP < 0f)
				{
					Vector3 eulerAngles = base.transform.eulerAngles;
					eulerAngles.x += 5f * Time.deltaTime;
					base.transform.eulerAngles = eulerAngles;
				}
				return;
			}
			// A helicopter less than 15 units above ground is forced back into TakeOff every
			// frame.
			if (info.Alt < 15f && type == Type.Helicopter)
			{
				info.AIstate = State.TakeOff;
			}
			if (info.Alt < LimitAlt && info.AIstate != State.TakeOff)
			{
				Turn();
			}
			// Without an assigned route, this searches each frame for an object tagged "Enemy" and
			// uses its children as waypoints.
			if (!WaypointBase)
			{
				WaypointBase = GameObject.FindGameObjectWithTag("Enemy");
				if (WaypointBase)
				{
					waypoints = new GameObject[WaypointBase.transform.childCount];
					for (int i = 0; i < WaypointBase.transform.childCount; i++)
					{
						waypoints[i] = WaypointBase.transform.GetChild(i).gameObject;
					}
					FindNearWay();
				}
				if (!waypointmp)
				{
					FindNearWay();
				}
			}
			if (Terrain.activeTerrain)
			{
				// Height above the terrain surface under the aircraft; with no active terrain, the
				// world y is used instead.
				info.Alt = Mathf.Round(base.transform.position.y) - Terrain.activeTerrain.SampleHeight(base.transform.position);
			}
			else
			{
				info.Alt = base.transform.position.y;
			}
			// At 25 HP or less, speed is pulled toward half of SpeedMax. With Time.deltaTime 0.02,
			// MoveSpeed 100 and SpeedMax 155, info.Speed becomes 100 + (77.5 − 100) × 0.2 = 95.5.
			// HP also drains by 0.001 per frame while it is positive.
			if (HP <= 25f)
			{
				info.Speed = Mathf.Lerp(MoveSpeed, SpeedMax / 2f, Time.deltaTime * 10f);
				if (HP > 0f)
				{
					HP -= 0.001f;
				}
			}
			if (waypointmp)
			{
				WayDistance = Vector3.Distance(waypointmp.transform.position, base.transform.position);
				// Advances while the current waypoint is within NextWayDistance, capped at
				// waypoints.Length passes, and wraps to 0 past the end. num starts at
				// currentWaypoint, so with currentWaypoint 2 the first pass re-selects index 2 and
				// the next pass selects 3. From index 0, the index is bumped by one before use.
				for (int num = currentWaypoint, step = 0; NextWayDistance > WayDistance && step < waypoints.Length; num++, step++)
				{
					if (waypoints.Length <= num)
					{
						num = 0;
					}
					if (currentWaypoint == 0)
					{
						num = (num + 1) % waypoints.Length;
					}
					int siblingIndex = waypoints[num].transform.transform.GetSiblingIndex();
					currentWaypoint = siblingIndex;
					waypointmp = waypoints[num];
					WaypointPosition = waypoints[num].transform.position;
					WayDistance = Vector3.Distance(WaypointPosition, base.transform.position);
					PositionTarget = waypointmp.transform.position;
				}
			}
			else
			{
				FindNearWay();
			}
			if (IWeapons.Length != 0)
			{
				TargetBehaviorCal();
				if (info.Target)
				{
					// Vector3.Angle ignores length, so scaling the forward vector by Time.time
					// leaves the nose-to-target angle in degrees unchanged while Time.time is
					// positive.
					Vector3 from = base.transform.TransformDirection(Vector3.forward) * Time.time;
					angleOfAttack.y = Vector3.Angle(info.Target.transform.position - base.transform.position, from);
					info.EnemyDistance = Vector3.Distance(info.Target.transform.position, base.transform.position);
					// Only the selected weapon receives the target, and its bullet count is
					// mirrored into info.AmmoCount.
					if (IWeapons[WeaponsIndex].GetComponent<IWeapon>())
					{
						IWeapons[WeaponsIndex].GetComponent<IWeapon>().Target = info.Target.transform;
						info.AmmoCount = IWeapons[WeaponsIndex].GetComponent<IWeapon>().numberOfBullets;
					}
					// This checks the aircraft's own tag; an untagged aircraft drops its target.
					if (base.transform.gameObject.tag == "Untagged")
					{
						info.Target = null;
					}
				}
				else if (FindEnemy)
				{
					GetClosestEnemy();
				}
			}
			// Each state mostly rewrites PositionTarget and speed; FixedUpdate does the actual
			// steering.
			switch (info.AIstate)
			{
			case State.Attacking:
			{
				if (info.Target)
				{
					PositionTarget = info.Target.transform.position;
					PositionTargetDelta.y = (info.Target.transform.position.y - base.transform.position.y) * -1f;
					// When the target is not ahead, the aircraft breaks off with Turn after a wait
					// that depends on how the target moves and on whether it was already firing.
					if (!shootTarget(PositionTarget))
					{
						if (attacking)
						{
							if (info.targetHavior == TargetBehavior.Static && Time.time > timestatetemp + 25f)
							{
								Turn();
							}
							if (info.targetHavior == TargetBehavior.Moving && Time.time > timestatetemp + 48f)
							{
								Turn();
							}
							else if (info.targetHavior == TargetBehavior.Flying && Time.time > timestatetemp + 75f)
							{
								Turn();
							}
						}
						else if (Time.time > timestatetemp + 58f)
						{
							Turn();
						}
					}
				}
				else
				{
					// With the target lost, the aircraft falls back to patrolling toward the
					// current waypoint, or toward the spawn point if there is none.
					info.AIstate = State.Patrol;
					timestatetemp = Time.time;
					if (FindEnemy)
					{
						GetClosestEnemy();
					}
					if (waypointmp)
					{
						PositionTarget = waypointmp.transform.position;
					}
					else
					{
						PositionTarget = StartPos;
					}
					SpeedNormal();
				}
				// Leaving FlyDistance around BattlePosition overrides the attack and switches to
				// Idle.
				if (Vector3.Distance(BattlePosition, base.transform.position) > FlyDistance)
				{
					gotoCenter();
				}
				break;
			}
			case State.Turn:
			{
				// Re-engages when the target is inside MaxAttackRange less a random margin (18 to
				// 27 for ground targets, 55 to 94 for flying ones) and farther than
				// MinAttackRange. Example: MaxAttackRange 750, EnemyDistance 700 and margin 20
				// give 720 < 750, and 700 > 250, so the state becomes Attacking.
				if (info.targetHavior == TargetBehavior.Static && MaxAttackRange > info.EnemyDistance + UnityEngine.Random.Range(18, 28))
				{
					if (info.EnemyDistance > MinAttackRange)
					{
						info.AIstate = State.Attacking;
					}
					else
					{
						info.AIstate = State.Turn;
					}
				}
				if (info.targetHavior == TargetBehavior.Moving && MaxAttackRange > info.EnemyDistance + UnityEngine.Random.Range(18, 28))
				{
					if (info.EnemyDistance > MinAttackRange)
					{
						info.AIstate = State.Attacking;
					}
					else
					{
						info.AIstate = State.Turn;
					}
				}
				if (info.targetHavior == TargetBehavior.Flying && MaxAttackRange > info.EnemyDistance + UnityEngine.Random.Range(55, 95))
				{
					if (info.EnemyDistance > MinAttackRange)
					{
						info.AIstate = State.Attacking;
					}
					else
					{
						info.AIstate = State.Turn;
					}
				}
				if (Vector3.Distance(BattlePosition, base.transform.position) > FlyDistance)
				{
					gotoCenter();
				}
				// Every frame, the turn point is pushed info.Speed units along forward plus the
				// random directionTurn. It keeps its old height and rises by half the speed, so
				// with info.Speed 120 it climbs 60 per frame.
				float y = PositionTarget.y;
				if (info.targetHavior == TargetBehavior.Static)
				{
					directionTurn.y = 0f;
					PositionTarget += (base.transform.forward + directionTurn) * info.Speed;
					PositionTarget.y = y;
					PositionTarget.y += info.Speed / 2f;
				}
				else
				{
					PositionTarget += (base.transform.forward + directionTurn) * info.Speed;
					PositionTarget.y = y;
					PositionTarget.y += info.Speed / 2f;
				}
				break;
			}
			case State.TakeOff:
			{
				// Only helicopters climb vertically; other types stay in TakeOff and do nothing
				// here.
				if (type != Type.Helicopter)
				{
					break;
				}
				// Climbs 1 unit per second with both speeds tied to half the altitude and
				// AutoPilot off, until altitude passes 15. MoveSpeed is then restored from
				// MoveSpeedTmp, while SpeedMax keeps its last Alt/2 value.
				base.transform.position += Vector3.up * Time.deltaTime;
				SpeedMax = info.Alt / 2f;
				MoveSpeed = info.Alt / 2f;
				AutoPilot = false;
				if (info.Alt > 15f)
				{
					AutoPilot = true;
					info.AIstate = State.Patrol;
					MoveSpeed = MoveSpeedTmp;
				}
				break;
			}
			case State.Patrol:
			{
				SpeedNormal();
				if (waypointmp)
				{
					PositionTarget = waypointmp.transform.position;
				}
				// An unarmed aircraft only follows waypoints.
				if (IWeapons.Length == 0)
				{
					break;
				}
				if (info.EnemyDistance < MaxAttackRange && info.Target && info.AIstate != State.TakeOff)
				{
					info.AIstate = State.Attacking;
				}
				// The tag entries themselves are not read; TargetTag.Length only sets how many
				// times the local-player check repeats.
				for (int i = 0; i < TargetTag.Length; i++)
				{
					if (!(PlayerRolesMaster.Ins.localPlayer != null) || !FindEnemy)
					{
						continue;
					}
					Target = PlayerRolesMaster.Ins.localPlayer.gameObject;
					if (Target != null)
					{
						// Once the lock delay has passed and a target exists, the target is
						// reassigned to the local player when it is in range. info.Target is
						// dropped if that object is untagged.
						if (timetolockcount + TimeToLock < Time.time && info.Target)
						{
							if (info.EnemyDistance < MaxAttackRange)
							{
								FollowTarget = true;
								if (timestatetemp / 2f > Time.time && info.AIstate != State.TakeOff)
								{
									info.AIstate = State.Attacking;
								}
								info.Target = Target;
							}
							timestatetemp = Time.time;
							if (info.Target.transform.tag == "Untagged")
							{
								info.Target = null;
							}
						}
						// shootTarget runs on every pass, so weapons fire at the local player
						// whenever it is ahead, even in Patrol.
						shootTarget(Target.transform.position);
					}
				}
				break;
			}
			case State.Idle:
				// Idle waits until the aircraft is back within FlyDistance of PositionTarget,
				// which gotoCenter sets to BattlePosition, and then resumes patrol.
				if (!(Vector3.Distance(PositionTarget, base.transform.position) <= FlyDistance))
				{
					break;
				}
				info.AIstate = State.Patrol;
				timestatetemp = Time.time;
				if (waypointmp)
				{
					PositionTarget = waypointmp.transform.position;
				}
				else
				{
					PositionTarget = StartPos;
				}
				if (info.EnemyDistance < MaxAttackRange && info.Target && info.AIstate != State.TakeOff)
				{
					info.AIstate = State.Attacking;
				}
				SpeedNormal();
				FindNearWay();
				break;
			}
		}
		
		/// <summary>
		/// A dot of at least AttackDirection means the target is ahead. At 0.5 that is within 60
		/// degrees of the nose. The method returns whether the target is ahead.
		/// </summary>
		private bool shootTarget(Vector3 targetPos)
		{
			Vector3 normalized = (targetPos - base.transform.position).normalized;
			dot = Vector3.Dot(normalized, base.transform.forward);
			if (dot >= AttackDirection)
			{
				attacking = true;
				// For static targets, each weapon's EnemyInRange is set from its AttackRange. The
				// first weapon that passes its angle gate fires: Index 2 under 2.5 degrees, Index
				// 1 under 5.5, Index 0 under 1.5. SelectWeapone then latches that choice until
				// Turn or gotoCenter clears it.
				if (info.targetHavior == TargetBehavior.Static)
				{
					for (int i = 0; i < IWeapons.Length; i++)
					{
						if (IWeapons[WeaponsIndex].GetComponent<IWeapon>() && info.Target)
						{
							IWeapons[WeaponsIndex].GetComponent<IWeapon>().Target = info.Target.transform;
						}
						if (IWeapons[i].GetComponent<IWeapon>().AttackRange > info.EnemyDistance)
						{
							IWeapons[i].GetComponent<IWeapon>().EnemyInRange = true;
						}
						else
						{
							IWeapons[i].GetComponent<IWeapon>().EnemyInRange = false;
						}
						if (angleOfAttack.y < 2.5f && info.Target && IWeapons[i].GetComponent<IWeapon>().Index == 2 && IWeapons[i].GetComponent<IWeapon>().numberOfBullets > 0 && !SelectWeapone)
						{
							WeaponsIndex = i;
							SelectWeapone = true;
							IWeapons[i].GetComponent<IWeapon>().fire = true;
						}
						if (angleOfAttack.y < 5.5f && info.Target && IWeapons[i].GetComponent<IWeapon>().Index == 1 && IWeapons[i].GetComponent<IWeapon>().numberOfBullets > 0 && !SelectWeapone)
						{
							WeaponsIndex = i;
							SelectWeapone = true;
							IWeapons[i].GetComponent<IWeapon>().fire = true;
						}
						if (angleOfAttack.y < 1.5f && info.Target && IWeapons[i].GetComponent<IWeapon>().Index == 0 && IWeapons[i].GetComponent<IWeapon>().numberOfBullets > 0 && !SelectWeapone)
						{
							WeaponsIndex = i;
							SelectWeapone = true;
							IWeapons[i].GetComponent<IWeapon>().fire = true;
						}
					}
				}
				// Moving and flying targets use the same selection without the Index 2 weapon.
				// SpeedUp runs once per weapon on each frame, raising info.Speed by 0.5 times the
				// weapon count.
				if (info.targetHavior == TargetBehavior.Moving || info.targetHavior == TargetBehavior.Flying)
				{
					for (int j = 0; j < IWeapons.Length; j++)
					{
						if (IWeapons[WeaponsIndex].GetComponent<IWeapon>() && info.Target)
						{
							IWeapons[WeaponsIndex].GetComponent<IWeapon>().Target = info.Target.transform;
						}
						if (!SelectWeapone && IWeapons.Length != 0)
						{
							WeaponsType = UnityEngine.Random.Range(0, 1);
						}
						if (IWeapons[j].GetComponent<IWeapon>().AttackRange > info.EnemyDistance)
						{
							IWeapons[j].GetComponent<IWeapon>().EnemyInRange = true;
						}
						else
						{
							IWeapons[j].GetComponent<IWeapon>().EnemyInRange = false;
						}
						SpeedUp();
						if (angleOfAttack.y < 1.5f && info.Target && IWeapons[j].GetComponent<IWeapon>().Index == 0 && IWeapons[j].GetComponent<IWeapon>().numberOfBullets > 0 && !SelectWeapone)
						{
							WeaponsIndex = j;
							SelectWeapone = true;
							IWeapons[j].GetComponent<IWeapon>().fire = true;
						}
						if (angleOfAttack.y < 5.5f && info.Target && IWeapons[j].GetComponent<IWeapon>().Index == 1 && IWeapons[j].GetComponent<IWeapon>().numberOfBullets > 0 && !SelectWeapone)
						{
							WeaponsIndex = j;
							SelectWeapone = true;
							IWeapons[j].GetComponent<IWeapon>().fire = true;
						}
					}
				}
			}
			else
			{
				// With the target outside the threshold, the selected weapon stops firing and the
				// aircraft accelerates.
				IWeapons[WeaponsIndex].GetComponent<IWeapon>().fire = false;
				SpeedUp();
			}
			return dot >= AttackDirection;
		}
		
		/// <summary>
		/// Breaks off an attack: stops the selected weapon, picks a random offset that the Turn
		/// state adds to the nose direction, switches to Turn, and clears the attack and
		/// weapon-selection latches.
		/// </summary>
		private void Turn()
		{
			if (IWeapons.Length != 0)
			{
				IWeapons[WeaponsIndex].GetComponent<IWeapon>().fire = false;
			}
			// Random.Range(-2, 1) yields -2, -1 or 0, so each component of directionTurn is -1, 0
			// or 1.
			directionTurn = new Vector3(UnityEngine.Random.Range(-2, 1) + 1, UnityEngine.Random.Range(-2, 1) + 1, UnityEngine.Random.Range(-2, 1) + 1);
			info.AIstate = State.Turn;
			timestatetemp = Time.time;
			attacking = false;
			SelectWeapone = false;
			timestatetemp = 0f;
		}
		
		/// <summary>
		/// Abandons the target and heads for BattlePosition in the Idle state.
		/// </summary>
		private void gotoCenter()
		{
			PositionTarget = BattlePosition;
			timestatetemp = Time.time;
			info.Target = null;
			info.AIstate = State.Idle;
			SpeedNormal();
			SelectWeapone = false;
		}
		
		/// <summary>
		/// Classifies the target by its movement since the previous call. An unchanged position is
		/// Static, movement with less than 0.5 vertical change is Moving, and more than 0.5
		/// vertical change is Flying. targetpositionTemp starts at zero, so the first call compares
		/// against the origin.
		/// </summary>
		private void TargetBehaviorCal()
		{
			if (info.Target)
			{
				Vector3 vector = targetpositionTemp - info.Target.transform.position;
				float num = Mathf.Abs(targetpositionTemp.y - info.Target.transform.position.y);
				targetpositionTemp = info.Target.transform.position;
				if (vector == Vector3.zero)
				{
					info.targetHavior = TargetBehavior.Static;
				}
				if (vector != Vector3.zero && num < 0.5f)
				{
					info.targetHavior = TargetBehavior.Moving;
				}
				if (num > 0.5f)
				{
					info.targetHavior = TargetBehavior.Flying;
				}
			}
			// Keeps the steering point from dropping below the spawn height.
			if (PositionTarget.y < BattlePosition.y)
			{
				PositionTarget.y = BattlePosition.y;
			}
		}
		
		private void OnCollisionEnter(Collision hit)
		{
		}
		
		private void FixedUpdate()
		{
			if (!Active)
			{
				if (HP < 0f)
				{
					info.AIstate = State.Damage;
					Vector3 eulerAngles = base.transform.eulerAngles;
					eulerAngles.x += 5f * Time.deltaTime;
					base.transform.eulerAngles = eulerAngles;
				}
				return;
			}
			if (!GetComponent<Rigidbody>())
			{
				return;
			}
			Quaternion quaternion = Quaternion.identity;
			Vector3 velocity = Vector3.zero;
			if (AutoPilot)
			{
				if (FollowTarget)
				{
					// The steering point closes Time.fixedDeltaTime × DampTarget of the gap to
					// PositionTarget per step, for example 0.02 × 4 = 8%. This smooths jumps such
					// as the per-frame push in the Turn state.
					positionTarget = Vector3.Lerp(positionTarget, PositionTarget, Time.fixedDeltaTime * DampTarget);
					// This is the local direction to the steering point. Its x adds roll and its y
					// adds pitch on top of the turn toward it, so a point to the right banks the
					// aircraft.
					Vector3 normalized = base.transform.InverseTransformPoint(positionTarget).normalized;
					mainRot = Quaternion.LookRotation(positionTarget - base.transform.position);
					if (type == Type.JetFigther)
					{
						// Jet fighters turn by 0.015 × RotationSpeed of the remaining rotation per
						// step; the other types use 0.025 with smaller bank and pitch gains.
						GetComponent<Rigidbody>().rotation = Quaternion.Lerp(GetComponent<Rigidbody>().rotation, mainRot, RotationSpeed * 0.015f);
						GetComponent<Rigidbody>().rotation *= Quaternion.Euler((0f - normalized.y) * 1.5f, 0f, (0f - normalized.x) * 3.5f);
					}
					if (type == Type.Helicopter)
					{
						rotationZ = Mathf.Clamp(rotationZ, -25f, 25f);
						GetComponent<Rigidbody>().rotation = Quaternion.Lerp(GetComponent<Rigidbody>().rotation, mainRot, RotationSpeed * 0.025f);
						GetComponent<Rigidbody>().rotation *= Quaternion.Euler((0f - normalized.y) * 1f, 0f, (0f - normalized.x) * 2.5f);
					}
					if (type == Type.Bomber)
					{
						rotationZ = Mathf.Clamp(rotationZ, -45f, 45f);
						GetComponent<Rigidbody>().rotation = Quaternion.Lerp(GetComponent<Rigidbody>().rotation, mainRot, RotationSpeed * 0.025f);
						GetComponent<Rigidbody>().rotation *= Quaternion.Euler((0f - normalized.y) * 1f, 0f, (0f - normalized.x) * 2.5f);
					}
					if (type == Type.Transport)
					{
						rotationZ = Mathf.Clamp(rotationZ, -15f, 15f);
						GetComponent<Rigidbody>().rotation = Quaternion.Lerp(GetComponent<Rigidbody>().rotation, mainRot, RotationSpeed * 0.025f);
						GetComponent<Rigidbody>().rotation *= Quaternion.Euler((0f - normalized.y) * 1f, 0f, (0f - normalized.x) * 2.5f);
					}
				}
				// Speed along the nose is info.Speed + MoveSpeed, for example 120 + 155 = 275
				// units per second.
				velocity = GetComponent<Rigidbody>().rotation * Vector3.forward * (info.Speed + MoveSpeed);
			}
			else
			{
				// Manual mode accumulates pitch, yaw and negated roll into mainRot on every step,
				// so held inputs keep rotating the aircraft.
				quaternion.eulerAngles = new Vector3(pitch, yaw, 0f - roll);
				mainRot *= quaternion;
				if (SimpleControl)
				{
					Quaternion quaternion2 = mainRot;
					Vector3 eulerAngles = new Vector3(mainRot.eulerAngles.x, mainRot.eulerAngles.y, mainRot.eulerAngles.z);
					quaternion2.eulerAngles = eulerAngles;
					mainRot = Quaternion.Lerp(mainRot, quaternion2, Time.fixedDeltaTime * 1f);
				}
				GetComponent<Rigidbody>().rotation = Quaternion.Lerp(GetComponent<Rigidbody>().rotation, mainRot, Time.fixedDeltaTime * RotationSpeed);
				velocity = GetComponent<Rigidbody>().rotation * Vector3.forward * (info.Speed + MoveSpeed);
			}
			// DirectVelocity sets the velocity outright; otherwise the velocity eases toward it at
			// DampingVelocity.
			if (DirectVelocity)
			{
				GetComponent<Rigidbody>().velocity = velocity;
			}
			else
			{
				GetComponent<Rigidbody>().velocity = Vector3.Lerp(GetComponent<Rigidbody>().velocity, velocity, Time.fixedDeltaTime * DampingVelocity);
			}
			// Yaw input decays toward zero, and MoveSpeed toward SpeedMax, on each step.
			yaw = Mathf.Lerp(yaw, 0f, Time.deltaTime);
			MoveSpeed = Mathf.Lerp(MoveSpeed, SpeedMax, Time.deltaTime);
			if (HP < 0f)
			{
				info.AIstate = State.Damage;
				Vector3 eulerAngles2 = base.transform.eulerAngles;
				eulerAngles2.x += 5f * Time.deltaTime;
				base.transform.eulerAngles = eulerAngles2;
			}
		}
		
		/// <summary>
		/// Eases roll and pitch toward the clamped axis input, scaled by SpeedRoll and SpeedPitch;
		/// FixedUpdate reads them only when AutoPilot is off. With SimpleControl, the pitch limit
		/// is copied from the roll limit. Example: axis.x 3, with limit 2 and SpeedRoll 1, targets
		/// a roll of 2.
		/// </summary>
		public void AxisControl(Vector2 axis)
		{
			if (SimpleControl)
			{
				LimitAxisControl.y = LimitAxisControl.x;
			}
			roll = Mathf.Lerp(roll, Mathf.Clamp(axis.x, 0f - LimitAxisControl.x, LimitAxisControl.x) * SpeedRoll, Time.deltaTime);
			pitch = Mathf.Lerp(pitch, Mathf.Clamp(axis.y, 0f - LimitAxisControl.y, LimitAxisControl.y) * SpeedPitch, Time.deltaTime);
		}
		
		/// <summary>
		/// Adds yaw at SpeedYaw per second of input; FixedUpdate decays it back toward zero.
		/// </summary>
		public void TurnControl(float turn)
		{
			yaw += turn * Time.deltaTime * SpeedYaw;
		}
		
		/// <summary>
		/// A negative delta is ignored; a larger delta eases MoveSpeed toward SpeedMax faster.
		/// </summary>
		public void SpeedUp(float delta)
		{
			if (delta >= 0f)
			{
				MoveSpeed = Mathf.Lerp(MoveSpeed, SpeedMax, Time.deltaTime * (10f * delta));
			}
		}
		
		/// <summary>
		/// Each call also adds 0.5 to info.Speed while it is below SpeedMax.
		/// </summary>
		public void SpeedUp()
		{
			MoveSpeed = Mathf.Lerp(MoveSpeed, SpeedMax, Time.deltaTime * 10f);
			if (info.Speed < SpeedMax)
			{
				info.Speed += 0.5f;
			}
		}
		
		/// <summary>
		/// Lowers info.Speed by 0.05 per call, back toward the cruise speed recorded in Start; it
		/// never raises it.
		/// </summary>
		public void SpeedNormal()
		{
			if (info.Speed > StartSpeed)
			{
				info.Speed -= 0.05f;
			}
		}
		
		/// <summary>
		/// Walks the whole array, so it leaves waypointmp on the last entry; an empty array leaves
		/// everything unchanged.
		/// </summary>
		private void FindNearWay()
		{
			if (waypoints == null)
			{
				return;
			}
			foreach (GameObject gameObject in waypoints)
			{
				waypointmp = gameObject;
				int siblingIndex = gameObject.transform.GetSiblingIndex();
				currentWaypoint = siblingIndex;
				WaypointPosition = waypointmp.transform.position;
			}
		}
		
		/// <summary>
		/// Only the local player is considered. It becomes info.Target when it is within
		/// MaxAttackRange, and an existing target is not cleared otherwise. Nothing happens when
		/// TargetTag is empty.
		/// </summary>
		private void GetClosestEnemy()
		{
			for (int i = 0; i < TargetTag.Length; i++)
			{
				if (PlayerRolesMaster.Ins.localPlayer != null)
				{
					Target = PlayerRolesMaster.Ins.localPlayer.gameObject;
					if (Target != null)
					{
						if (MaxAttackRange > Vector3.Distance(Target.transform.position, base.transform.position))
						{
							info.Target = Target;
						}
					}
				}
			}
		}
	}
}
