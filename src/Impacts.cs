/*
 * Pools hit-effect objects per surface type and shows them where raycasts hit. While enabled,
 * ColliderImpact registers its collider in the static CollidersCache with a surface type and
 * flags. Impacts.Impact looks up the hit collider and skips hits that are too far from the player
 * or have no registered type. It then reuses the next pooled object of that type in round-robin
 * order. Each shown effect is hidden again after three seconds of game time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(Collider))]
public class ColliderImpact: MonoBehaviour
{
	/// <summary>
	/// Makes the cache removal run once per enable, whether the component is disabled or destroyed
	/// first.
	/// </summary>
	private bool active;
	public Impacts.ImpactType impactType = Impacts.ImpactType.none;
	public bool canBePierced;
	public bool isTransparent;

	private void OnEnable()
	{
		active = true;
		// Add ignores a collider that is already present, so a second ColliderImpact on the same
		// collider does not replace the first.
		Impacts.CollidersCache.Add(GetComponent<Collider>(), this);
	}

	private void OnDisable()
	{
		if (active)
		{
			OnDeactivate();
		}    
		active = false;
	}


	private void OnDestroy()
	{
		if (active)
		{
			OnDeactivate();
		}    
		active = false;
	}

	private void OnDeactivate()
	{
		Impacts.CollidersCache.Remove(GetComponent<Collider>());
	}       
}

public class Impacts
{  
	public class CollidersCache
	{
		/// <summary>
		/// Static, so it is shared by all Impacts instances and keeps its entries until they are
		/// removed.
		/// </summary>
		static Dictionary<Collider, ColliderImpact> collidersCache = new Dictionary<Collider, ColliderImpact>();

		public static ColliderImpact GetImpact(Collider _col)
		{
			if (!collidersCache.ContainsKey(_col))
			{             
				return null;
			}
			return collidersCache[_col];
		}

		public static void Add(Collider _col, ColliderImpact _impact)
		{
			if (collidersCache.ContainsKey(_col))
			{                                       
				return;
			}
			collidersCache.Add(_col, _impact);
		}

		public static void Remove(Collider _col)
		{
			if (!collidersCache.ContainsKey(_col))
			{                                            
				return;
			}         
			collidersCache.Remove(_col);
		}
	}

	public enum ImpactType
	{
		none = -1,
		Flesh = 0,
		Dirt,
		Wood,
		Metall
	};

	public bool isInit;
	/// <summary>
	/// These are squared distances: 1600 is 40 units for showing an effect, and 225 is 15 units for
	/// playing its sound.
	/// </summary>
	const float VISIBILITY_DISTANCE_SQR = 1600.0f;
	const float AUDIO_PLAY_DISTANCE_SQR = 225.0f;
	const int MAX_IMPACTS_COUNT = 15;

	/// <summary>
	/// One row per surface type from Flesh (0) to Metall (3), each with 15 pooled objects; none
	/// (-1) has no row.
	/// </summary>
	GameObject[,] impactObjects = new GameObject[(int)ImpactType.Metall+1,MAX_IMPACTS_COUNT];
	/// <summary>
	/// Per-type index of the last used pool slot.
	/// </summary>
	int[] ptrs = new int[(int)ImpactType.Metall+1];

	public Impacts()
	{
		Init();
	}

	public void Init()
	{
		// An existing root is found by name and reused, so pools built by several Impacts
		// instances share one parent.
		GameObject impactRootObj = GameObject.Find("impacts_root(service)");
		if (impactRootObj == null)
		{
			impactRootObj = new GameObject("impacts_root(service)");
		}

		for (int i = 0; i < (int)ImpactType.Metall+1; i++)
		{
			// The prefab path is built from the enum name, e.g. impacts/Wood for type 2.
			GameObject loadedRes = Resources.Load("impacts/" + ((ImpactType)i).ToString()) as GameObject;
			for (int j = 0; j < MAX_IMPACTS_COUNT; j++)
			{
				impactObjects[i, j] = UnityEngine.Object.Instantiate(loadedRes);
				impactObjects[i, j].transform.SetParent(impactRootObj.transform);
				impactObjects[i, j].SetActive(false);
			}
		}
	}

	public void Impact(RaycastHit _hitinfo)
	{
		if (MainInGameLogic.GetInstance ().ReturnSQRDistanceFromPlayer (_hitinfo.point) > VISIBILITY_DISTANCE_SQR)
		{
			return;
		}
		if (GetColliderImpactType(_hitinfo.collider) == ImpactType.none)
		{
			return;
		}
		ShowImpact(_hitinfo);
	}

	private ImpactType GetColliderImpactType(Collider _collider)
	{
		ColliderImpact curImpact = CollidersCache.GetImpact(_collider);
		if (curImpact == null)
		{
			return ImpactType.none;
		}
		return curImpact.impactType;
	}

	private void ShowImpact(RaycastHit _hitinfo)
	{
		ColliderImpact curImpact = CollidersCache.GetImpact(_hitinfo.collider);
		if (curImpact == null)
		{
			return;
		}
		int curImpactType = (int)curImpact.impactType;

		// The pointer advances before use, so the first effect of a type uses slot 1; e.g. a
		// pointer of 14 becomes 15 and wraps to 0.
		ptrs[curImpactType]++;
		ptrs[curImpactType] = ptrs[curImpactType] >= MAX_IMPACTS_COUNT ? 0 : ptrs[curImpactType];

		GameObject curEmpactObj = impactObjects[curImpactType, ptrs[curImpactType]];
		curEmpactObj.transform.position = _hitinfo.point;		
		Vector3 direction = _hitinfo.normal;

		// Dirt effects always face straight up and ignore the surface normal.
		if (curImpact.impactType == ImpactType.Dirt)		
			direction = Vector3.up;
		
		curEmpactObj.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
		curEmpactObj.SetActive(true);
		ParticleSystem ps = curEmpactObj.GetComponent<ParticleSystem> ();
		if (ps != null) {
			ps.Play ();
		}

		if (MainInGameLogic.GetInstance ().ReturnSQRDistanceFromPlayer (curEmpactObj.transform.position) < AUDIO_PLAY_DISTANCE_SQR) 
		{		
			ImpactSound cSound = curEmpactObj.GetComponent<ImpactSound> ();
			if(cSound != null)
				cSound.PlayImpactSound ();
		}

		// Hides the effect after 3 seconds of game time; the null check covers the object being
		// destroyed in the meantime.
		MainProcessLogic.instance.WaitTimeSimple (3f, delegate() 
		{				
			if(curEmpactObj != null)
				curEmpactObj.SetActive(false);			
		}, TimeType.GameTime);
	}

	/// <summary>
	/// Colliders without a ColliderImpact count as opaque.
	/// </summary>
	public static bool IsCanToSeeThroughObstacle(RaycastHit _hitinfo)
	{
		ColliderImpact col = CollidersCache.GetImpact(_hitinfo.collider);
		if (col != null)
			return col.isTransparent;
		return false;
	}
}
