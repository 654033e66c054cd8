/*
 * Spawns a stage's gameplay objects from the pool, one for each placeholder child of the map, and
 * configures each one by its tag, name or component. Placeholders are matched to pool entries by
 * the first word of their name. Grouped children are expanded recursively, and in endless mode
 * each ball group shares an avoid area. Every spawned object is parented under one temporary
 * holder and recorded, so ReleaseTemp can return them all to the pool in one pass. Init also
 * applies the road material and, in endless mode, adds a city backdrop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Dreamteck.Splines;

public class Map : MonoBehaviour
{
	public Material line;
	public Material boxbase;
	public Material boxline;
	/// <summary>
	/// This holder for all objects spawned by Init is created on demand and destroyed by
	/// ReleaseTemp.
	/// </summary>
	private GameObject tempObject = null;


	public GameObject goalLine;
	public GameObject levelJumpPrefab;
    public int minimapId;
    public SplineComputer minimap;
    public int roadMaterialType = 1;
    public float roadWidth;
    public int laneCount;
	public GameObject city;

	/// <summary>
	/// These pooled objects are handed back in ReleaseTemp; guide arrows are instantiated rather
	/// than pooled, so they are destroyed instead of returned.
	/// </summary>
	private List<GameObject> poolObjects = new List<GameObject>();
	private List<GameObject> guideArrows = new List<GameObject>();
	/// <summary>
	/// Filled only in race mode, with every child whose tag is not Untagged.
	/// </summary>
	public List<GameObject> aiGuides = new List<GameObject>();

	public Vector3 cityPos = new Vector3( 0, -200, 400 );

	public void Init()
	{
		MakeAIGuide();

		// The holder is reused across Init calls until ReleaseTemp destroys it.
		if( tempObject == null )
			tempObject = new GameObject("Temp");

		// width comes from laneCount and goes to lane-based objects, while size is the path
		// generator's width and goes to gates, area gimmicks and coins.
		float width = GetRoadWidth();
		float size = GetComponent<Dreamteck.Splines.PathGenerator>().size;
		for( int i = 0; i < transform.childCount; i++ ) {
			Transform child = transform.GetChild(i);
            
            
            // A child with its own children is a group and is expanded recursively; children
            // tagged Gimmick or GateLR are treated as single placeholders even when they have
            // children.
            if( child.childCount > 0 && child.CompareTag( "Gimmick" ) == false && child.CompareTag( "GateLR" ) == false ) {
				ActivateChildObjects( child );
				continue;
			}

			// The pool key is the first space-separated word, so a child named "GateLR (3)" is
			// spawned from the "GateLR" pool; a null pool result skips the child.
			string[] arrType = child.name.Split(' ');
			GameObject obj = ObjectManager.Instance.GetObject( arrType[0] );
			if( obj != null ) {
				// The spawned object takes the placeholder's pose before it is moved under the
				// holder.
				obj.transform.position = child.transform.position;
				obj.transform.localScale = child.transform.localScale;
				obj.transform.rotation = child.transform.rotation;
				obj.transform.SetParent( tempObject.transform );

				poolObjects.Add( obj );

				obj.SetActive( true );

				// Word and obstacle objects are chosen by tag, and gates, area gimmicks and coins
				// by pool name; anything else is set up as a BallLR if it has one.
				if( obj.CompareTag( "WordLR" ) ) {
					WordLR wordLR = obj.GetComponent<WordLR>();
					if( wordLR != null ) {
						wordLR.SetWidth( width );
						wordLR.CopyObject( child.GetComponent<WordLR>() );
					}
				}
				else
				if( obj.CompareTag( "WordObject" ) ) {
					WordObject wordObject = obj.GetComponent<WordObject>();
					if( wordObject != null ) {
						wordObject.CopyObject( child.GetComponent<WordObject>() );
					}
				}
				else
				if( obj.CompareTag( "ObstacleLR" ) ) {
					ObstacleLR obstacleLR = obj.GetComponent<ObstacleLR>();
					if( obstacleLR != null ) {
						obstacleLR.SetWidth( width );
						obstacleLR.CopyObject( child.GetComponent<ObstacleLR>() );
					}
				}else
				if( arrType[0] == "GateLR" ) {
					Gate gate = obj.GetComponent<Gate>();
					if( gate != null ) {
						// The road width is set before Init because InitPosition derives the
						// positions and cube scales from it.
						gate.InitGateWidth( size );
						gate.CopyObject( child.GetComponent<Gate>() );
						gate.Init();
					}
				}
				else
				if( arrType[0] == "AreaGimmick" ) {
					AreaGimmick areaGimmick = obj.GetComponent<AreaGimmick>();
					if( areaGimmick != null ) {
						areaGimmick.InitGateWidth( size );
						areaGimmick.CopyObject( child.GetComponent<AreaGimmick>() );
						areaGimmick.InitPosition();
					}
				}
                else
                if (arrType[0] == "CoinLR")
                {
                    CoinLR coinGimmick = obj.GetComponent<CoinLR>();
                    if (coinGimmick != null)
                    {
                        coinGimmick.InitGateWidth(size);
                        coinGimmick.CopyObject(child.GetComponent<CoinLR>());
                        coinGimmick.InitPosition();
                        // Coins move only for players in one cohort; otherwise they stay where
                        // InitPosition puts them.
                        if (VoodooSauce.GetPlayerCohort() == "ADD_COLLECTABLE COINS(MOVEMENT)")
                        {
                            coinGimmick.SetMove();
                        }
                        
                    }
                }
				else {
					BallLR ball = obj.GetComponent<BallLR>();
					if( ball != null ) {
						ball.SetWidth( width );
						ball.CopyObject( child.GetComponent<BallLR>() );
					}
				}
			}
		}

		// Parenting the holder to the map makes every spawned object follow the map's transform.
		tempObject.transform.SetParent( transform );

		// Passing true lets UpdateMaterial advance the road skin when the cohort calls for it.
		UpdateMaterial( true );
        
        // Only one city is added per map, and the green-background dev mode skips it; as this is
        // the last step, the early return skips nothing else.
        if (GameLogic.gameMode == GameMode.ENDLESS && city == null) {
			if (StageManager.Instance.devMode == DEVMODE.GREENBG) return;
			city = ObjectManager.Instance.GetObject("City");
			
			if( city != null ) {
				city.SetActive(true);
				city.transform.SetParent(transform);
				city.transform.localPosition = cityPos;
				
				MeshRenderer render = city.GetComponent<MeshRenderer>();
				if( render != null ) {
					render.material = SkinManager.Instance.curSkinInfo.city_mat1;
				}
			}
		}
	}

	/// <summary>
	/// Spawns pooled objects for the active children of a group and recurses into children tagged
	/// Group. In endless mode, a group tagged BallGroup first gets its own pooled avoid area, and
	/// every Ball spawned directly in it is added to that area. A nested Group is handled by a
	/// recursive call, which has its own avoid area only if that group is a BallGroup itself.
	/// </summary>
	private void ActivateChildObjects( Transform child )
	{
        AvoidArea avoidArea = null;
		if( GameLogic.gameMode == GameMode.ENDLESS && child.CompareTag( "BallGroup" ) ) {
			GameObject avoidObj = ObjectManager.Instance.GetObject( "AvoidArea" );
			if( avoidObj != null ) {
				avoidObj.transform.position = child.transform.position;
				avoidObj.transform.rotation = child.transform.rotation;
				avoidObj.transform.SetParent( tempObject.transform );

				poolObjects.Add( avoidObj );

				avoidObj.SetActive( true );

                // The AvoidArea component sits on the first child of the pooled object.
                Transform tr = avoidObj.transform.GetChild(0);
                if (tr != null)
                {
                    avoidArea = tr.GetComponent<AvoidArea>();
                    avoidArea.Init();
                }
			}
		}
		float width = GetRoadWidth();
		for( int i = 0; i < child.childCount; i++ ) {
			Transform tr = child.transform.GetChild(i);

			// Inactive placeholders are skipped here, unlike at the top level of Init.
			if( tr.gameObject.activeSelf == false )
				continue;

			if( tr.CompareTag( "Group" ) ) {
				ActivateChildObjects( tr );
				continue;
			}

			
			string[] arrType = tr.name.Split(' ');
			GameObject obj = ObjectManager.Instance.GetObject( arrType[0] );
			if( obj == null )
				continue;

			obj.transform.position = tr.transform.position;
			obj.transform.localScale = tr.transform.localScale;
			obj.transform.rotation = tr.transform.rotation;
			obj.transform.SetParent( tempObject.transform );

			poolObjects.Add( obj );

			obj.SetActive( true );

			// guideArrowCount lives on StageManager and drops by one for each Red-tagged object
			// that gets an arrow, so the remaining count is shared across maps.
			if( StageManager.Instance.guideArrowCount > 0 ) {
				if( obj.CompareTag( "Red" ) ) {
					GameObject guideArrow = GameObject.Instantiate( StageManager.Instance.guideArrow, obj.transform );
					guideArrows.Add( guideArrow );
					StageManager.Instance.guideArrowCount--;
				}
			}

			// The first matching component decides the setup; only a Ball has Start called here
			// and joins the group's avoid area.
			if( obj.GetComponent<WordLR>() ) {
				obj.GetComponent<WordLR>().SetWidth( width );
				obj.GetComponent<WordLR>().CopyObject( tr.GetComponent<WordLR>() );
			}
			else 
			if( obj.GetComponent<WordObject>() ) {
				obj.GetComponent<WordObject>().CopyObject( tr.GetComponent<WordObject>() );
			}
			else 
			if( obj.GetComponent<BallLR>() ) {
				obj.GetComponent<BallLR>().SetWidth( width );
				obj.GetComponent<BallLR>().CopyObject( tr.GetComponent<BallLR>() );
			}
			else 
			if( obj.GetComponent<ObstacleLR>() ) {
				obj.GetComponent<ObstacleLR>().SetWidth( width );
				obj.GetComponent<ObstacleLR>().CopyObject( tr.GetComponent<ObstacleLR>() );
			}
			else 
			if( obj.GetComponent<Ball>() ) {
				obj.GetComponent<Ball>().Start();
				if( avoidArea != null ) {
					avoidArea.AddBall( obj );
					obj.GetComponent<Ball>().avoidArea = avoidArea;
				}
			}
		}
	}

	public void ReleaseTemp()
	{
		// Returns at once if no holder exists, so a second call in a row does nothing.
		if( tempObject == null )
			return;

		for( int i = 0; i < guideArrows.Count; i++ ) {
			GameObject obj = guideArrows[i];
			if( obj != null ) {
				Destroy(obj);				
			}
		}
		guideArrows.Clear();

		for( int i = 0; i < poolObjects.Count; i++ ) {
			GameObject obj = poolObjects[i];
			if( obj != null ) {
				// Each object goes back to the pool using its own name as the key.
				ObjectManager.Instance.PushObject( obj.name, obj );
			}
		}

		poolObjects.Clear();

		// Destroying the holder and clearing the field lets the next Init create a fresh one.
		Destroy(tempObject);
		tempObject = null;

		// The goal line is destroyed rather than pooled, while the city is returned to the pool.
		if( goalLine != null ) {
			Destroy( goalLine );
			goalLine = null;
		}

		if (city != null) {
			ObjectManager.Instance.PushObject(city.name, city);
			city = null;
		}
	}

	public void UpdateMaterial( bool bNextRoad = false )
	{
		MeshRenderer render = GetComponent<MeshRenderer>();
		if( render != null ) {
			// Types 1 to 5 pick the matching road material from the current road info; any other
			// value leaves the renderer's material as it is.
			switch( roadMaterialType ) {
				case 1 : render.material = RoadManager.Instance.curRoadInfo.road1; break;
				case 2 : render.material = RoadManager.Instance.curRoadInfo.road2; break;
				case 3 : render.material = RoadManager.Instance.curRoadInfo.road3; break;
				case 4 : render.material = RoadManager.Instance.curRoadInfo.road4; break;
				case 5 : render.material = RoadManager.Instance.curRoadInfo.road5; break;
			}
		}

		// SetNextRoad is called only after this map's material has been set.
		if (bNextRoad && VoodooSauce.GetPlayerCohort() == "CHANGE_ROAD_SKIN") RoadManager.Instance.SetNextRoad();
	}

	public void MakeAIGuide()
	{
		// Runs in race mode only, and rebuilds the list in child order on each call.
		if( GameLogic.gameMode != GameMode.RACE )
			return;
		
		aiGuides.Clear();
		
		for( int i = 0; i < transform.childCount; i++ ) {
			Transform child = transform.GetChild(i);
			
			if( child.CompareTag( "Untagged" ) == false ) {
				aiGuides.Add(child.gameObject);		
			}
		}
	}

    public void SetMiniMap()
    {
        UI.Instance.ingame.minimap.SetMiniMap(minimap);
    }

    /// <summary>
    /// This lane-based width goes to lane objects: 4 lanes give 2.5, 5 lanes give 3.5, and 3 or any
    /// other count give 1.8.
    /// </summary>
    public float GetRoadWidth()
    {
        switch (laneCount)
        {
            case 3:
            default:
                return 1.8f;
            case 4:
                return 2.5f;
            case 5:
                return 3.5f;
        }
    }
}
