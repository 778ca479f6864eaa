/*
 * Builds a ribbon mesh that trails behind the object's world position. CreatePoints samples a new
 * point once the object has moved far enough from the last one. LateUpdate ages every point, drops
 * those older than trailTime, and rebuilds the vertices, UVs, colors and triangles each frame.
 * Points are kept in the shared list oldest first, so expiry removes a prefix. Nothing is drawn
 * until Play is called or a debug/force flag is set, and the static isPause freezes every
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Trail : MonoBehaviour
{
	public bool dbg_play = false;
	public bool force_play = false;
	public TrailType trailType;
	public UVType uvType = UVType.TIME_PROGRESS;
	public UVRotateion uvRotate = UVRotateion.NONE;
	bool isTrail = false;
	public float trailHeight = 1.0f;
	public float trailTime = 1.0f;
	public float trailOffset = 0.08f;
	public float createPointDistance = 0.1f;
	public bool createPointInFrame = false;
	bool doCreatePoint = false;
	public Color startColor = Color.white;
	public Color endColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

	List<TrailPoint> points = new List<TrailPoint>();
	Mesh mesh;
	Vector3[] vertices;
	Vector2[] uvs;
	Color[] colors;

	public enum TrailType
	{
		CORN,
		ARC,
		RECT,
	}

	public enum UVType
	{
		ALWAYS_ALL,
		TIME_PROGRESS,
	}

	public enum UVRotateion
	{
		NONE = 0,
		ROT_90 = 90,
		ROT_180 = 180,
		ROT_270 = 270,
	}

	static public bool isPause = false;
	void Start()
	{
		MeshFilter meshFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		mesh = new Mesh();
		mesh.name = "trail";
		meshFilter.mesh = mesh;

		// dbg_play is forced off outside debug builds, so there only Play or force_play can start
		// the trail.
		if ( !Debug.isDebugBuild )
		{
			this.dbg_play = false;
		}
	}

	void LateUpdate()
	{
		float deltaTime = Time.deltaTime;
		if (!isTrail)
		{
			if ( !dbg_play && !force_play )
			{
				return;
			}
		}

		if ( isPause )
		{
			return;
		}

		if (points.Count == 0)
		{
			TrailPoint point = new TrailPoint(transform.position, 0.0f);
			points.Add(point);
		}

        // When createPointInFrame is on, sampling happens here only if CreatePoints was not
        // already called since the last frame; the flag is then reset.
        if ( createPointInFrame && !doCreatePoint)
        {
            CreatePoints();
        }
        doCreatePoint = false;

		// New points are appended with age zero and ages only grow, so the last expired index
		// bounds a prefix. For example, with trailTime 1 and ages 1.2, 1.05, 0.4, lastIndex is 1
		// and two points are removed.
		int lastIndex = -1;
		for (int i = 0; i < points.Count; i++)
		{
			points[i].time += deltaTime;

			if (points[i].time >= trailTime)
			{
				lastIndex = i;
			}
		}

		if (lastIndex >= 0)
		{
			points.RemoveRange(0, lastIndex + 1);
		}

		mesh.Clear();

		// With no points left the trail stops until Play is called again. A single point cannot
		// form a quad, so the cleared mesh stays empty.
		if (points.Count == 0)
		{
			isTrail = false;
			return;
		}
		else if (points.Count < 2)
		{
			return;
		}

		// Vertices are world offsets from the transform, and dividing by the smaller of the x and
		// y lossy scale roughly maps them back into local space.
		float scaleValue = Mathf.Min(transform.lossyScale.x, transform.lossyScale.y);

		Vector3 centerPoint = new Vector3(0.5f, 0.5f, 0.0f);
		vertices = new Vector3[points.Count * 2];
		uvs = new Vector2[points.Count * 2];
		colors = new Color[points.Count * 2];
		// Each point yields vertices 2i and 2i+1. CORN and ARC shrink the width to zero as the
		// point ages, while RECT keeps the full trailHeight.
		for (int i = 0; i < points.Count; i++)
		{
			float timeProgress = points[i].time / trailTime;
			float distanceProgress = (float)i / (points.Count - 1);

			switch (trailType)
			{
				case TrailType.CORN:
					vertices[i * 2] = points[i].position - transform.position - points[i].direction * (1.0f - timeProgress) * trailHeight / 2.0f;
					vertices[i * 2 + 1] = points[i].position - transform.position + points[i].direction * (1.0f - timeProgress) * trailHeight / 2.0f;
					break;

				case TrailType.ARC:
					vertices[i * 2] = points[i].position - transform.position;
					vertices[i * 2 + 1] = points[i].position - transform.position + points[i].direction * (1.0f - timeProgress) * trailHeight;
					break;

				case TrailType.RECT:
					vertices[i * 2] = points[i].position - transform.position - points[i].direction * trailHeight / 2.0f;
					vertices[i * 2 + 1] = points[i].position - transform.position + points[i].direction * trailHeight / 2.0f;
					break;
			}

			vertices[i * 2] /= scaleValue;
			vertices[i * 2 + 1] /= scaleValue;

			Vector3 uv0 = Vector3.zero;
			Vector3 uv1 = Vector3.zero;
			switch (uvType)
			{
				case UVType.ALWAYS_ALL:
					uv0 = new Vector3(distanceProgress, 0.0f, 0.0f);
					uv1 = new Vector3(distanceProgress, 1.0f, 0.0f);
					break;
				case UVType.TIME_PROGRESS:
					uv0 = new Vector3(timeProgress, 0.0f, 0.0f);
					uv1 = new Vector3(timeProgress, 1.0f, 0.0f);
					break;
			}

			// UVs are rotated about (0.5, 0.5) by uvRotate degrees around Z. For example, ROT_90
			// maps (0, 0) to (1, 0).
			uv0 = Quaternion.Euler(Vector3.forward * (int)uvRotate) * (uv0 - centerPoint) + centerPoint;
			uv1 = Quaternion.Euler(Vector3.forward * (int)uvRotate) * (uv1 - centerPoint) + centerPoint;
			uvs[i * 2] = (Vector2)uv0;
			uvs[i * 2 + 1] = (Vector2)uv1;
			colors[i * 2] = Color.Lerp(startColor, endColor, timeProgress);
			colors[i * 2 + 1] = Color.Lerp(startColor, endColor, timeProgress);
		}

		// Each consecutive pair of points forms a quad of two triangles that share vertices 2i+1
		// and 2i+2, so 3 points give 12 indices.
		int[] triangles = new int[(points.Count - 1) * 2 * 3];
		for (int i = 0; i < triangles.Length / 6; i++)
		{
			triangles[i * 6] = i * 2;
			triangles[i * 6 + 1] = i * 2 + 1;
			triangles[i * 6 + 2] = i * 2 + 2;
			triangles[i * 6 + 3] = i * 2 + 2;
			triangles[i * 6 + 4] = i * 2 + 1;
			triangles[i * 6 + 5] = i * 2 + 3;
		}

		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.colors = colors;
		mesh.triangles = triangles;
	}

    public void CreatePoints()
    {
		if ( !isTrail )
		{
			if ( !dbg_play && !force_play )
			{
				return;
			}
		}

		if ( isPause )
		{
			return;
		}

        if (points.Count == 0)
        {
            TrailPoint point = new TrailPoint(transform.position, 0.0f);
            points.Add(point);
        }

		float sqrOffset;
		{
			Vector3 offset = points[points.Count - 1].position - transform.position;
			sqrOffset = offset.sqrMagnitude;
		}

        // Squared distance minus trailOffset is compared with the squared createPointDistance.
        // With the defaults the threshold is 0.01, so sqrOffset 0.1 qualifies. The new point then
        // lies at fraction (0.1-0.08)/0.1 = 0.2 of the way toward the current position.
        if ( sqrOffset - trailOffset >= Mathf.Pow(createPointDistance, 2) )
        {

            //【座標の設定】
                Vector3 point = Vector3.Lerp(points[points.Count - 1].position, transform.position, (sqrOffset - trailOffset) / sqrOffset);
            TrailPoint current = new TrailPoint(point, 0.0f);

            //【方向ベクトル】
            if (points.Count >= 1)
            {
                // Crossing the movement with world forward gives a perpendicular in the XY plane.
                // It is written to both the new and the previous point, so the previous edge
                // follows the latest segment.
                Vector3 direction = Vector3.Cross(point - points[points.Count - 1].position, Vector3.forward);
                current.direction = points[points.Count - 1].direction = direction.normalized;
            }

            points.Add(current);
        }

        // The flag is set even when no point was added, so LateUpdate skips its own sampling this
        // frame.
        doCreatePoint = true;
    }

	public void Play()
	{
		isTrail = true;
	}
}


/// <summary>
/// Holds a sampled position, its edge direction, and its age in seconds, which drives expiry, width
/// and color.
/// </summary>
class TrailPoint
{
	public Vector3 position;
	public Vector3 direction;
	public float time;

	public TrailPoint()
	{
	}

	public TrailPoint( Vector3 position, float time )
	{
		this.position = position;
		this.time = time;
	}
}
