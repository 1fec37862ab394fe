// A small working replacement of the iTween tween library, written from the scripts' calls (not iTween's
// source). The engine stand-in runs the tweens each frame: a tween moves or turns its object over its time from
// where it stands when it starts, and when it ends, its oncomplete message goes to its target.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween {
	static List<iTween> tweens = new List<iTween>();
	static System.Random random = new System.Random();
	GameObject target;
	Hashtable args;
	string type;
	float waited, time, elapsed;
	bool begun;
	Vector3[] points;

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) h[((string)args[i]).ToLower()] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Add(target, args, "moveto"); }
	public static void MoveBy(GameObject target, Hashtable args) { Add(target, args, "moveby"); }
	public static void RotateTo(GameObject target, Hashtable args) { Add(target, args, "rotateto"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Add(target, args, "shake"); }
	public static void Stop(GameObject target, string type = "") { tweens.RemoveAll(t => t.target == target && t.type.StartsWith(type)); }
	public static void StopByName(GameObject target, string name) { tweens.RemoveAll(t => t.target == target && name.Equals(t.args["name"])); }
	public static int Count(GameObject target) => tweens.Count(t => t.target == target);
	static void Add(GameObject target, Hashtable args, string type) { tweens.Add(new iTween { target = target, args = args, type = type }); }

	internal static void Run() {
		tweens.RemoveAll(t => t.target == null);
		foreach (var t in tweens.ToList()) if (tweens.Contains(t)) t.Step();
	}

	float Get(string key, float value) => args.Contains(key) ? Convert.ToSingle(args[key]) : value;
	Vector3 Axes(Vector3 v) => new Vector3(Get("x", v.x), Get("y", v.y), Get("z", v.z));
	bool local => args["islocal"] is true;

	Vector3 current {
		get {
			var t = target.transform;
			return type == "rotateto" ? (local ? t.localEulerAngles : t.eulerAngles) : local ? t.localPosition : t.position;
		}
		set {
			var t = target.transform;
			if (type == "rotateto" && local) t.localEulerAngles = value;
			else if (type == "rotateto") t.eulerAngles = value;
			else if (local) t.localPosition = value;
			else t.position = value;
		}
	}

	void Begin() {
		begun = true;
		Vector3 from = current, to = type == "moveby" ? from + Axes(Vector3.zero) : Axes(from);
		if (args["amount"] is Vector3 amount) to = type == "moveby" ? from + amount : amount;
		if (args["position"] is Transform p) to = p.position;
		if (args["rotation"] is Transform r) to = r.eulerAngles;
		points = args["path"] is Vector3[] path ? path.Prepend(from).ToArray() : new[] { from, to };
		time = args.Contains("speed") ? Length() / Get("speed", 1) : Get("time", 1);
		Send("onstart");
	}

	void Step() {
		if (!begun && (waited += Time.deltaTime) < Get("delay", 0)) return;
		if (!begun) Begin();
		elapsed += Time.deltaTime;
		float p = time > 0 ? Math.Min(elapsed / time, 1) : 1;
		if (type != "shake") current = Along(Ease(p));
		else current = p < 1 ? points[0] + new Vector3(Shake(points[1].x), Shake(points[1].y), Shake(points[1].z)) : points[0];
		if (p < 1) return;
		elapsed = 0;
		var loop = args["looptype"] as string;
		if (loop == "pingpong") Array.Reverse(points);
		else if (loop != "loop") {
			tweens.Remove(this);
			Send("oncomplete");
		}
	}

	void Send(string key) {
		if (args[key] is string message) ((args[key + "target"] as GameObject) ?? target).SendMessage(message);
	}

	static float Shake(float amount) => (float)(random.NextDouble() * 2 - 1) * amount;

	float Ease(float p) {
		switch ((args["easetype"] as string)?.ToLower()) {
			case "easeinoutquad": return p < .5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
			case "easeinoutsine": return (1 - (float)Math.Cos(p * Math.PI)) / 2;
			case "spring": return 1 - (1 - p) * (1 - p) * (float)Math.Cos(p * Math.PI * 3);
			// With no ease type, or one not listed, the motion is linear, unlike iTween, whose
			// default ease is easeOutExpo.
			default: return p;
		}
	}

	float Length() {
		float length = 0;
		for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
		return length;
	}

	// the point at a part of the path's length; past its end (a spring's overshoot) the last leg goes on
	Vector3 Along(float p) {
		float d = p * Length();
		for (int i = 1; i < points.Length; i++) {
			float leg = Vector3.Distance(points[i - 1], points[i]);
			if (d <= leg || i == points.Length - 1) return leg > 0 ? Vector3.Lerp(points[i - 1], points[i], d / leg) : points[i];
			d -= leg;
		}
		return points[0];
	}
}
