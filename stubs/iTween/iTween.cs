// Stand-in for the iTween animation package: placing an object along a path, moving it along one
// over time, and easing a value sent to a method each frame. Paths run straight from point to point.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutCubic }

	string kind;
	Hashtable args;
	Vector3[] path;
	float elapsed;

	/// <summary>
	/// Nothing needs readying before a tween here.
	/// </summary>
	public static void Init(GameObject target)
	{
	}

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		target.transform.position = PointOnPath(path.Select(t => t.position).ToArray(), percent);
	}

	/// <summary>
	/// Moves along args["path"] over args["time"] seconds; the path is read when the move starts.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args);

	/// <summary>
	/// Sends the value eased from args["from"] to args["to"] to the args["onupdate"] method each frame.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "value", args);

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			Destroy(tween);
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (iTween older in target.GetComponents<iTween>().Where(t => t.kind == kind))
			Destroy(older);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
	}

	/// <summary>
	/// The point at that fraction of the path; each leg takes an equal share, so point i of n lies at i/(n-1).
	/// </summary>
	static Vector3 PointOnPath(Vector3[] points, float percent)
	{
		if (points.Length < 2)
			return points[0];
		float along = Mathf.Clamp01(percent) * (points.Length - 1);
		int leg = Math.Min((int)along, points.Length - 2);
		return Vector3.Lerp(points[leg], points[leg + 1], along - leg);
	}

	float Arg(string name, float otherwise) => args.ContainsKey(name) ? Convert.ToSingle(args[name]) : otherwise;

	void Start()
	{
		if (kind == "move")
			path = ((Transform[])args["path"]).Select(t => t.position).ToArray();
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(elapsed / Arg("time", 1));
		if (kind == "move") {
			transform.position = PointOnPath(path, t);
			if (args["orientToPath"] is true)
				transform.LookAt(PointOnPath(path, t + Arg("lookahead", 0.05f)));
		} else {
			float eased = !(args["easetype"] is EaseType.easeInOutCubic) ? t : t < 0.5f ? 4 * t * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) * (2 - 2 * t) / 2;
			gameObject.SendMessage((string)args["onupdate"], Mathf.Lerp(Arg("from", 0), Arg("to", 1), eased));
		}
		if (t >= 1)
			Destroy(this);
	}
}
