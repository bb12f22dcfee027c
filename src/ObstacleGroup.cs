/*
 * Builds and manages the obstacles of one waypoint path from an XML layout. InitObstacle or
 * InitObstacleCoroutine reads the layout into _obstacleList. DoGenObsGo then turns each entry into
 * a placed object through GenObstacleGo, which tracks it by generate id in _obstacleGoDict and by
 * key waypoint in _obsDict. Show/HideObsWithKeyWp toggle obstacles one waypoint at a time, and
 * DestoryObstacle either removes an obstacle or parks it until RefreshObs reactivates it.
 * _isEndless, set at init, decides whether objects are pooled or instantiated and whether removal
 * despawns or destroys them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security;
using PathologicalGames;
using UnityEngine;

public class ObstacleGroup : MonoBehaviour
{
	private List<DataObstacleTemplate> _obstacleList;

	/// <summary>
	/// Maps each generate id to the root object that was spawned, which is the model's parent when
	/// the model sits on a child.
	/// </summary>
	private Dictionary<string, GameObject> _obstacleGoDict;

	private List<ObstacleModelBase> _unactiveObstacleList;

	private List<ObstacleModelBase> _removeList = new List<ObstacleModelBase>();

	/// <summary>
	/// Groups models by keyWpIndex so a waypoint's obstacles can be shown or hidden together; only
	/// models generated with a layout entry are added.
	/// </summary>
	private Dictionary<int, List<ObstacleModelBase>> _obsDict = new Dictionary<int, List<ObstacleModelBase>>();

	/// <summary>
	/// Only ever incremented; nothing here resets it, so ids stay distinct across re-inits of this
	/// component.
	/// </summary>
	private int _obsSeq;

	private bool _isEndless;

	private int _genIndex;

	private string _curWpName;

	private Transform _obstacleFolder;

	private void Awake()
	{
		_obstacleList = new List<DataObstacleTemplate>();
		_obstacleGoDict = new Dictionary<string, GameObject>();
		_unactiveObstacleList = new List<ObstacleModelBase>();
		_obstacleFolder = base.transform;
	}

	/// <summary>
	/// Clears per-layout lists when the group is spawned again from a pool; _obsDict is cleared
	/// only by RemoveObsGroup.
	/// </summary>
	private void OnSpawned()
	{
		_obstacleList.Clear();
		_obstacleGoDict.Clear();
		_unactiveObstacleList.Clear();
	}

	/// <summary>
	/// Generates every entry in this frame, then shows key waypoints 0–2 (0–99 in debug).
	/// _isEndless must be set before generating, because GenObstacleGo reads it to choose pooling.
	/// </summary>
	public void InitObstacle(string levelObs, string wpName, bool isEndless)
	{
		_curWpName = wpName;
		_isEndless = isEndless;
		base.transform.name = "obs_" + wpName;
		DoReadObsFile(levelObs);
		_genIndex = 0;
		while (_genIndex < _obstacleList.Count)
		{
			DoGenObsGo();
			_genIndex++;
		}
		if (RaceScene.getInstance().isDebug)
		{
			ShowObsWithKeyWpRange(0, 100);
		}
		else
		{
			ShowObsWithKeyWpRange(0, 3);
		}
	}

	public void InitObstacleCoroutine(string levelObs, string wpName)
	{
		if (levelObs == null || levelObs.Length == 0 || !RaceScene.getInstance().haveObstacleDesign)
		{
			return;
		}
		_isEndless = true;
		_curWpName = wpName;
		base.transform.name = "obs_" + wpName;
		StartCoroutine(DoInitObs(levelObs));
	}

	/// <summary>
	/// Reads the layout and generates three obstacles per frame, so 10 entries take four frames (3,
	/// 3, 3, 1). Obstacles with keyWpIndex below 5 are shown as soon as they exist.
	/// </summary>
	private IEnumerator DoInitObs(string levelObs)
	{
		yield return new WaitForEndOfFrame();
		DoReadObsFile(levelObs);
		yield return new WaitForEndOfFrame();
		_genIndex = 0;
		int count = _obstacleList.Count;
		while (_genIndex < count)
		{
			for (int i = 0; i < 3 && _genIndex < count; i++)
			{
				ObstacleModelBase obstacleModelBase = DoGenObsGo();
				if (obstacleModelBase != null && obstacleModelBase.keyWpIndex < 5)
				{
					obstacleModelBase.ShowObstacle();
				}
				_genIndex++;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Pre-increments the sequence, so type 2, id 7 after sequence 4 gives "2_7_5"; the result keys
	/// _obstacleGoDict and suffixes the object name.
	/// </summary>
	private string GetNextObstacleGenId(int obType, int obId)
	{
		string text = string.Format("{0}_{1}_{2}", new object[3]
		{
			obType,
			obId,
			++_obsSeq
		});
		return text;
	}

	/// <summary>
	/// Replaces _obstacleList with one template per child element, dropping any entry whose
	/// position is exactly Vector3.zero.
	/// </summary>
	private void DoReadObsFile(string levelObs)
	{
		SecurityElement securityElement = XmlUtil.readXml(GlobalConstant.OB_XML_DIR, string.Format("{0}.xml", levelObs), true);
		_obstacleList.Clear();
		foreach (SecurityElement child in securityElement.Children)
		{
			DataObstacleTemplate dataObstacleTemplate = new DataObstacleTemplate();
			dataObstacleTemplate.initWithXml(child);
			if (!(dataObstacleTemplate.position == Vector3.zero))
			{
				_obstacleList.Add(dataObstacleTemplate);
			}
		}
	}

	/// <summary>
	/// Despawns every tracked object and moves it under the pool's transform, then empties the
	/// lookups; _obstacleList itself is kept.
	/// </summary>
	public void RemoveObsGroup()
	{
		foreach (GameObject obsGo in _obstacleGoDict.Values)
		{
			PoolManager.Pools[DalsarexConstant.BP_POOL].Despawn(obsGo.transform);
			obsGo.transform.parent = PoolManager.Pools[DalsarexConstant.BP_POOL].transform;
		}
		_obstacleGoDict.Clear();
		_unactiveObstacleList.Clear();
		_obsDict.Clear();
	}

	private ObstacleModelBase DoGenObsGo()
	{
		DataObstacleTemplate dataObstacleTemplate = _obstacleList[_genIndex];
		DataObstaclePrefab obstacleEle = ConfigDataModel.getInstance().GetObstacleEle(dataObstacleTemplate.obstacleType, dataObstacleTemplate.obstacleId);
		ObstacleModelBase obstacleModelBase = GenObstacleGo(obstacleEle, dataObstacleTemplate);
		if (obstacleModelBase != null)
		{
			// With the model on a child, the spawned root is its parent, so the root is the one
			// placed, parented and reset to unit scale.
			if (obstacleModelBase.isChildGo)
			{
				obstacleModelBase.transform.parent.position = dataObstacleTemplate.position;
				obstacleModelBase.transform.parent.rotation = Quaternion.Euler(dataObstacleTemplate.rotation);
				obstacleModelBase.transform.parent.parent = _obstacleFolder.transform;
				obstacleModelBase.transform.parent.localScale = Vector3.one;
			}
			else
			{
				obstacleModelBase.transform.position = dataObstacleTemplate.position;
				obstacleModelBase.transform.rotation = Quaternion.Euler(dataObstacleTemplate.rotation);
				obstacleModelBase.transform.parent = _obstacleFolder.transform;
				obstacleModelBase.transform.localScale = Vector3.one;
			}
			// The transform is recorded only after placement. FinishGenObstacle comes last because
			// subclasses may start movement there, as SpineModel does when moveLoop is 1.
			obstacleModelBase.SetOldTransformInfo();
			obstacleModelBase.FinishGenObstacle();
		}
		return obstacleModelBase;
	}

	/// <summary>
	/// In pooled mode (isPool or endless), a prefab pool under "Obstacle/" is created on first use
	/// and the object spawns at this group's position. Otherwise the prefab is loaded and
	/// instantiated, returning null if loading fails. Callers position the object afterwards.
	/// </summary>
	public ObstacleModelBase GenObstacleGo(DataObstaclePrefab dataObstacle, DataObstacleTemplate dt, bool isPool = false)
	{
		if (dataObstacle == null)
		{
			return null;
		}
		GameObject obsGo;
		if (isPool || _isEndless)
		{
			if (!PoolManager.Pools[DalsarexConstant.BP_POOL].prefabs.ContainsKey(dataObstacle.prefabName))
			{
				int poolAmount = 1;
				int poolLimit = 10;
				if (DalsarexConstant.OBS_POOL_SIZE_DICT.ContainsKey(dataObstacle.prefabName))
				{
					int[] poolSizes = DalsarexConstant.OBS_POOL_SIZE_DICT[dataObstacle.prefabName];
					poolAmount = poolSizes[0];
					poolLimit = poolSizes[1];
				}
				poolLimit = 0;
				BPPoolManager.getInstance().InitPrefabPool(DalsarexConstant.BP_POOL, "Obstacle/" + dataObstacle.prefabName, poolAmount, poolLimit);
			}
			Transform spawnTrans = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn(dataObstacle.prefabName, base.transform.position, Quaternion.identity);
			obsGo = spawnTrans.gameObject;
		}
		else
		{
			Object prefab = GameAssetManager.getInstance().LoadPrefab("Obstacle", dataObstacle.prefabName);
			if (prefab == null)
			{
				return null;
			}
			obsGo = (Object.Instantiate(prefab) as GameObject);
		}
		// Looks on the root first, then in children; isChildGo records which case applied, so
		// DoGenObsGo moves the right transform.
		ObstacleModelBase obstacleModelBase = obsGo.GetComponent<ObstacleModelBase>();
		if (obstacleModelBase == null)
		{
			obstacleModelBase = obsGo.GetComponentInChildren<ObstacleModelBase>();
			if ((bool)obstacleModelBase)
			{
				obstacleModelBase.isChildGo = true;
			}
		}
		else
		{
			obstacleModelBase.isChildGo = false;
		}
		if ((bool)obstacleModelBase)
		{
			string nextObstacleGenId = GetNextObstacleGenId(dataObstacle.obstacleType, dataObstacle.obstacleId);
			obstacleModelBase.InitModel(dataObstacle, nextObstacleGenId, dt);
			obsGo.name = dataObstacle.prefabName + "_" + nextObstacleGenId;
			if (dt != null)
			{
				AddObsDict(obstacleModelBase);
			}
		}
		_obstacleGoDict.Add(obstacleModelBase.GetGenerateId(), obsGo);
		return obstacleModelBase;
	}

	/// <summary>
	/// Reactivates parked obstacles whose refreshTime has passed. At most the first 10 pending
	/// entries are checked per call, and matches are removed afterwards via _removeList so the scan
	/// isn't disturbed.
	/// </summary>
	public void RefreshObs()
	{
		_removeList.Clear();
		int i = 0;
		for (int count = _unactiveObstacleList.Count; i < 10 && i < count; i++)
		{
			ObstacleModelBase obstacleModelBase = _unactiveObstacleList[i];
			if (Time.time > obstacleModelBase.refreshTime)
			{
				obstacleModelBase.ActiveSelf();
				_removeList.Add(obstacleModelBase);
			}
		}
		for (int j = 0; j < _removeList.Count; j++)
		{
			_unactiveObstacleList.Remove(_removeList[j]);
		}
	}

	public void ShowObsWithKeyWpRange(int startIndex = 0, int count = 3)
	{
		for (int i = startIndex; i < startIndex + count; i++)
		{
			ShowObsWithKeyWp(i, _curWpName);
		}
	}

	/// <summary>
	/// Does nothing when wpName differs from this group's waypoint name or when no obstacle has
	/// that key index.
	/// </summary>
	public void ShowObsWithKeyWp(int keyWpIndex, string wpName)
	{
		if (!(wpName != _curWpName) && _obsDict.ContainsKey(keyWpIndex))
		{
			List<ObstacleModelBase> list = _obsDict[keyWpIndex];
			int i = 0;
			for (int count = list.Count; i < count; i++)
			{
				list[i].ShowObstacle();
			}
		}
	}

	public void HideObsWithKeyWp(int keyWpIndex, string wpName)
	{
		if (!(wpName != _curWpName) && _obsDict.ContainsKey(keyWpIndex))
		{
			List<ObstacleModelBase> list = _obsDict[keyWpIndex];
			int i = 0;
			for (int count = list.Count; i < count; i++)
			{
				list[i].HideObstacle();
			}
		}
	}

	private void AddObsDict(ObstacleModelBase modelBase)
	{
		List<ObstacleModelBase> list;
		if (_obsDict.ContainsKey(modelBase.keyWpIndex))
		{
			list = _obsDict[modelBase.keyWpIndex];
		}
		else
		{
			list = new List<ObstacleModelBase>();
			_obsDict.Add(modelBase.keyWpIndex, list);
		}
		list.Add(modelBase);
	}

	/// <summary>
	/// Returns false for an untracked id. With isDestory set or in endless mode, the object goes to
	/// WpTriggerController for trigger obstacles, is despawned in endless mode (after delayTime if
	/// positive), or is destroyed after delayTime, and is then dropped from both lookups. Otherwise
	/// it stays tracked, is deactivated and waits for RefreshObs.
	/// </summary>
	public bool DestoryObstacle(ObstacleModelBase modelBase, bool isDestory, float delayTime, bool isTriggerObs = false)
	{
		string generateId = modelBase.GetGenerateId();
		if (_obstacleGoDict.ContainsKey(generateId))
		{
			GameObject obsGo = _obstacleGoDict[generateId];
			if (isDestory || _isEndless)
			{
				if (isTriggerObs)
				{
					WpTriggerController.getInstance().removeTriggerObs(obsGo.transform);
				}
				else if (_isEndless)
				{
					if (delayTime > 0f)
					{
						PoolManager.Pools[DalsarexConstant.BP_POOL].Despawn(obsGo.transform, delayTime);
						obsGo.transform.parent = PoolManager.Pools[DalsarexConstant.BP_POOL].transform;
					}
					else
					{
						PoolManager.Pools[DalsarexConstant.BP_POOL].Despawn(obsGo.transform);
					}
				}
				else
				{
					Object.Destroy(obsGo, delayTime);
				}
				_obstacleGoDict.Remove(generateId);
				if (_obsDict.ContainsKey(modelBase.keyWpIndex))
				{
					_obsDict[modelBase.keyWpIndex].Remove(modelBase);
				}
			}
			else
			{
				modelBase.UnActiveSelf(delayTime);
				_unactiveObstacleList.Add(modelBase);
			}
			return true;
		}
		return false;
	}

	public GameObject GetObsGoByGenerateId(string genId)
	{
		if (_obstacleGoDict.ContainsKey(genId))
		{
			return _obstacleGoDict[genId];
		}
		return null;
	}

	/// <summary>
	/// Scans all tracked objects linearly; ties keep the first one found, and an empty group
	/// returns null.
	/// </summary>
	public ObstacleModelBase GetNearestObs(Vector3 pos)
	{
		GameObject nearestGo = null;
		float minDist = float.MaxValue;
		foreach (GameObject obsGo in _obstacleGoDict.Values)
		{
			float dist = Vector3.Distance(obsGo.transform.position, pos);
			if (dist < minDist)
			{
				minDist = dist;
				nearestGo = obsGo.gameObject;
			}
		}
		if (nearestGo == null)
		{
			return null;
		}
		ObstacleModelBase obstacleModelBase = nearestGo.GetComponent<ObstacleModelBase>();
		if (obstacleModelBase == null)
		{
			obstacleModelBase = nearestGo.GetComponentInChildren<ObstacleModelBase>();
		}
		return obstacleModelBase;
	}
}
