/*
 * Moves an object along the polyline of track points that KTerrain supplies, and keeps it on
 * ground found by downward raycasts. StartWay or ChangeTrack selects the middle track and sets up
 * the first segment. Each FixedUpdate then runs CheckGround, which sets yMin and a slope gradient,
 * and Move, which advances movePosition and rolls any overshoot into the next segment through
 * NextLine. At the end of a track, NextLine calls NextTrack. Gravity then lowers movePosition
 * toward yMin.
 */
using UnityEngine;

public class kMoveController : MonoBehaviour {
	public float ySpeed;
	[HideInInspector]
	public KTrack kTrackCur;
	[HideInInspector]
	public int way;
	protected int _pCount;
	protected int _pIndex;
	[HideInInspector]
	public Vector3 _pFrom;
	protected Vector3 _pTo;
	protected Vector3 _moveDir;
	protected Vector3 moveDirine;
	[HideInInspector]
	public Vector3 moveDir;
	protected float moveDirineLength;
    [HideInInspector]
	public Vector3 _deltaMove;
    [HideInInspector]
	public Vector3 movePosition;
	protected Vector3 _movedLine;
	protected float _overstep;
    [HideInInspector]
    public Transform transformHelper;
    [HideInInspector]
    public float yMin;
    [HideInInspector]
    public float yMinUnreal;
    [HideInInspector]
    public float yPoint;
	[HideInInspector]
	public Vector3 rayStart;
	[HideInInspector]
	public Vector3 sideRayStart;
	[HideInInspector]
	public RaycastHit raycaseHit;
	[HideInInspector]
	public RaycastHit raycaseHitHidden;
	[HideInInspector]
	public RaycastHit raycaseExtra;
	[HideInInspector]
	public RaycastHit raycaseHitTop;

	public float gravity = 1; //重力系数
	public float speed = 0.05f; //前进速度
	public float speedMax = 70;
	private float rayLength = 600;
	public KTrack.Index curTrackIndex;
	public float startY;
	public float slopeSpeed = 60; //坡交最快速度
    public float slopeMaxValid = 3;//y高度大于此值将无法爬，即坡的交角度数
	[HideInInspector]
	public float gradient;
	[HideInInspector]
	public float jumpHighMax = 9999;
	[HideInInspector]
	public Vector3 groundDir = new Vector3();
	float x2;
	float y2;

	private float layYMin = 0;
    static float deltaH;
    static bool getGroundHidden;
    static bool getGround;
    static bool getGroundExtra;

	void Start () {
        transformHelper = transform;
	}
	
	/// <summary>
	/// rayStart is set only at the end of this method, so CheckGround casts from 4 units above the
	/// previous step's position. Before the first step, rayStart is still the zero vector.
	/// </summary>
	public virtual void FixedUpdate () {
        CheckGround();
        Move();
        // ySpeed points downward: it grows by gravity times the step until the ground clamp resets
        // it to zero.
        movePosition.y -= ySpeed;
        //限制y最低位置
        if (movePosition.y <= yMin)
        {
            movePosition.y = yMin;
            ySpeed = 0;
        }
        else
        {
            ySpeed += gravity * Time.deltaTime;
        }
        transformHelper.position = movePosition;
		transformHelper.forward = moveDir;
        rayStart.Set(transform.position.x, transform.position.y + 4, transform.position.z);
	}

	public virtual void Update(){
        transform.forward = Vector3.Lerp(transform.forward, transformHelper.forward, 6f * Time.deltaTime);
        transform.position = new Vector3(transform.position.x, movePosition.y, transform.position.z);
    }

	public void StartWay(){
		kTrackCur=null;
		curTrackIndex = KTrack.Index.Middle;
		NextTrack();
		transform.position = _pTo;
		// NextLine moves _pIndex to 0, finds that point equal to _pTo and recurses once, so the
		// first segment runs from point 0 to point 1.
		_pIndex = -1;
		NextLine();
	}
	
	public virtual void NextTrack(){
		Debug.Log("NextTrack "+kTrackCur);
        if (kTrackCur == null) {
            kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Middle);
        }
        else if (KTerrain.Instance.TranslateNextPiece (curTrackIndex))
        {
            kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Middle);
        }
        else
        {
            print("TranslateNextPiece失败！" + curTrackIndex);
            return;
        }
        if (kTrackCur != null){
            _pCount = kTrackCur.trackPoints.Length;
            _pTo = kTrackCur.trackPoints[0];
        }
        else
        {
            Debug.LogError("无路可走" + curTrackIndex);
        }
	}
	
	public bool ChangeTrack(){
        kTrackCur  = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Middle);        
        if (kTrackCur != null){
			Debug.Log("更新了kTrackCur"+kTrackCur.name);
			_pCount = kTrackCur.trackPoints.Length;
            _pTo = kTrackCur.trackPoints[0];
			_pIndex = -1;
            NextLine();
			
			transformHelper.position = movePosition = _pTo;
			transformHelper.forward = moveDir;			
			return true;
		}

		return false;
	}
	
	public void Move(){
		// gradient is positive on climbs, so slopes slow the object and descents speed it up. The
		// per-second speed is capped at speedMax before it is scaled by the step time.
		_deltaMove = Mathf.Min(speedMax, (speed-gradient) * KGameManager.speedLevel) * Time.deltaTime * transformHelper.forward;
        movePosition = transformHelper.position;
		movePosition += _deltaMove;
        _movedLine = movePosition - _pFrom;
		_overstep = Vector3.Dot(_movedLine, moveDir);
		// Example: on a segment 2 long, a projection of 2.5 leaves 0.5, so the position restarts
		// 0.5 along the next segment at the old height. At most one boundary is crossed per step.
		if (_overstep > moveDirineLength){
			_overstep -= moveDirineLength;
			NextLine();
			_movedLine = _overstep * moveDir;
			_overstep = Vector3.Dot(_movedLine, moveDir);
			movePosition = _pFrom + _overstep * moveDir;
            movePosition.y = transformHelper.position.y;
        }		
	}
	
	public void NextLine(){
		_pIndex++;
		if(_pIndex>=_pCount){
			NextTrack();	
			_pIndex = 0;
        }
        _pFrom = _pTo;
        yPoint = _pTo.y;
        _pTo = kTrackCur.trackPoints[_pIndex];
        // Skipping identical points keeps moveDirineLength above zero for the division below.
        if (_pTo.x == _pFrom.x && _pTo.z == _pFrom.z && _pTo.y == _pFrom.y)
        {
            NextLine();
        }
        moveDirine = _pTo - _pFrom;
        moveDirineLength = moveDirine.magnitude;
        moveDir = moveDirine / moveDirineLength;
    }
    /// <summary>
    /// Builds a horizontal vector perpendicular to moveDir, then crosses it with the last ground
    /// normal to get a direction along the surface. Example: moveDir (1,0,0) gives groundDir
    /// (0,0,1), and crossing the normal (0,1,0) with it yields (1,0,0).
    /// </summary>
    public void CalculateGroundDir()
    {
        x2 = moveDir.x > 0 ? 1 : -1;
        y2 = moveDir.z > 0 ? -1 : 1;
        if (moveDir.z == 0)
        {
            groundDir.Set(0, 0, x2);
        }
        else if (moveDir.x == 0)
        {
            groundDir.Set(y2, 0, 0);
        }
        else
        {
            groundDir.Set(x2, 0, -moveDir.x*x2 / moveDir.z);
        }
        if ((moveDir.x > 0 && moveDir.z > 0) || (moveDir.x < 0 && moveDir.z < 0))
        {
            groundDir = Vector3.Cross(groundDir, raycaseHit.normal);
        }
        else
        {
            groundDir = Vector3.Cross(raycaseHit.normal, groundDir);
        }
    }
	public void CheckGround(bool checkHidden = false)
    {
        // All three casts share one origin. yMinUnreal takes the higher of the hidden and terrain
        // hits. yMin prefers the hidden hit (only when checkHidden is set), then extra, then
        // terrain; when nothing is hit, the early return leaves gradient and layYMin unchanged.
        getGroundHidden = Physics.Raycast(rayStart, Vector3.down, out raycaseHitHidden, rayLength,KGameManager.layerMaskTerrHidden.value);
        getGround = Physics.Raycast(rayStart, Vector3.down, out raycaseHit, rayLength, KGameManager.layerMaskTerr.value);
        getGroundExtra = Physics.Raycast(rayStart, Vector3.down, out raycaseExtra, rayLength, KGameManager.layerMaskTerrExtra.value);
        if (getGroundHidden)
        {
            yMinUnreal = raycaseHitHidden.point.y;
            if (getGround)
            {
                yMinUnreal = Mathf.Max(yMinUnreal,raycaseHit.point.y);
            }
        }
        else
        {
            yMinUnreal = raycaseHit.point.y;
        }
        if (checkHidden && getGroundHidden)
        {
            yMin = raycaseHitHidden.point.y;
        }
        else if (getGroundExtra)
        {
            yMin = raycaseExtra.point.y;
        }
        else if (getGround)
        {
            yMin = raycaseHit.point.y;
        }
        else {
            yMin = -99999;
            return;
        }

        //计算速度影响
		deltaH = yMin - layYMin;
        // Height changes of slopeMaxValid or more count as steps, not slopes: gradient keeps its
        // old value, while layYMin still updates. Example: a rise of 0.1 with slopeSpeed 60 gives
        // a gradient of 6.
        if (Mathf.Abs(deltaH) < slopeMaxValid)
        {
            gradient = (yMin - layYMin) * slopeSpeed;
        }
        layYMin = yMin;
    }
    public void CheckTop()
    {
        //检查顶部遮障
        if (Physics.Raycast(rayStart, Vector3.up, out raycaseHitTop, rayLength, KGameManager.layerMaskTerr.value))
        {
            // Height of the first terrain ceiling above rayStart, or 99999 when there is none.
            jumpHighMax = raycaseHitTop.point.y;
        }
        else
        {
            jumpHighMax = 99999;
        }
    }
}
