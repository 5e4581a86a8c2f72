/*
 * Builds a physics ragdoll on a character's bone hierarchy. It finds eleven bones under fixed
 * paths relative to the given GameObject and gives each one a Rigidbody and a collider, plus a
 * CharacterJoint on every bone except the hips. CreateRagdollComponents is the single driver: it
 * calls the per-bone creators in an order where a parent's Rigidbody is set up before any joint
 * that links to it, because each joint looks up its parent's Rigidbody at the moment it is
 * created. Each creator reuses a component already on the bone or adds a new one, overwrites its
 * settings with fixed values, stores it in a per-bone field and appends it to one of three shared
 * lists. The creators are virtual, so a subclass can replace the shape or numbers for one bone
 * while keeping the same call order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns no Unity component itself; every per-bone field below stays null until
/// CreateRagdollComponents, or the matching creator, runs against a character GameObject.
/// </summary>
public class Ragdo
{
	/// <summary>
	/// Per-bone references are named bone_ComponentType and are overwritten by the matching creator
	/// on each run, so after a second run they point at the components of the latest GameObject
	/// passed in.
	/// </summary>
	public Rigidbody hips_Rigidbody;
	public BoxCollider hips_BoxCollider;
	/// <summary>
	/// Limbs use capsules, the hips and Spine1 use boxes, and the head uses a sphere; each field's
	/// type matches the shape its creator casts to.
	/// </summary>
	public CapsuleCollider leftUpLeg_CapsuleCollider;
	public Rigidbody leftUpLeg_Rigidbody;
	public CharacterJoint leftUpLeg_CharacterJoint;
	public CapsuleCollider leftLeg_CapsuleCollider;
	public Rigidbody leftLeg_Rigidbody;
	public CharacterJoint leftLeg_CharacterJoint;
	public BoxCollider spine1_BoxCollider;
	public Rigidbody spine1_Rigidbody;
	public CharacterJoint spine1_CharacterJoint;
	public CapsuleCollider leftArm_CapsuleCollider;
	public Rigidbody leftArm_Rigidbody;
	public CharacterJoint leftArm_CharacterJoint;
	public CapsuleCollider leftForeArm_CapsuleCollider;
	public Rigidbody leftForeArm_Rigidbody;
	public CharacterJoint leftForeArm_CharacterJoint;
	public SphereCollider head_SphereCollider;
	public Rigidbody head_Rigidbody;
	public CharacterJoint head_CharacterJoint;
	public CapsuleCollider rightArm_CapsuleCollider;
	public Rigidbody rightArm_Rigidbody;
	public CharacterJoint rightArm_CharacterJoint;
	public CapsuleCollider rightForeArm_CapsuleCollider;
	public Rigidbody rightForeArm_Rigidbody;
	public CharacterJoint rightForeArm_CharacterJoint;
	public CapsuleCollider rightUpLeg_CapsuleCollider;
	public Rigidbody rightUpLeg_Rigidbody;
	public CharacterJoint rightUpLeg_CharacterJoint;
	public CapsuleCollider rightLeg_CapsuleCollider;
	public Rigidbody rightLeg_Rigidbody;
	public CharacterJoint rightLeg_CharacterJoint;
	/// <summary>
	/// Each collider creator appends here on every call without checking for an entry already
	/// present, so one full run leaves eleven colliders and a second run on the same object adds
	/// the same eleven again.
	/// </summary>
	public List<Collider> allColliders = new List<Collider>();
	/// <summary>
	/// After one full run this holds eleven bodies whose masses add up to 80: hips 12.5 + Spine1
	/// 12.5 + four leg parts at 7.5 (30) + four arm parts and the head at 5 (25).
	/// </summary>
	public List<Rigidbody> allRigidbodies = new List<Rigidbody>();
	/// <summary>
	/// Ten entries per run, because the hips are the root of the chain and get no joint.
	/// </summary>
	public List<CharacterJoint> allCharacterJoints = new List<CharacterJoint>();
	/// <summary>
	/// Equals the hips path that CreateRagdollComponents passes to the hips creators; all paths are
	/// resolved relative to the GameObject passed in, so its hierarchy has to begin with a child
	/// named Position.
	/// </summary>
	public string rootBoneName = "Position/Hips";


	/// <summary>
	/// Runs the per-bone creators in a fixed sequence. The order matters because each joint creator
	/// fetches its parent bone's Rigidbody with GetComponent at that moment. Every parent body is
	/// created earlier in this list: hips first, LeftUpLeg before LeftLeg, Spine1 before the arms
	/// and head, and each arm before its forearm. Moving a joint call ahead of its parent's
	/// Rigidbody call would leave connectedBody null on a character without existing bodies, which
	/// ties that limb to the world instead of its parent.
	/// </summary>
	public virtual void CreateRagdollComponents(GameObject gameObject)
	{
		// The hips get a body and a collider but no joint, so they move freely and carry the rest
		// of the ragdoll through the joints that attach to them.
		CreateRigidbody_Hips(gameObject, "Hips", @"Position/Hips");
		CreateCollider_Hips(gameObject, "Hips", @"Position/Hips");
		CreateCollider_LeftUpLeg(gameObject, "LeftUpLeg", @"Position/Hips/LeftUpLeg");
		CreateRigidbody_LeftUpLeg(gameObject, "LeftUpLeg", @"Position/Hips/LeftUpLeg");
		CreateCharacterJoint_LeftUpLeg(gameObject, "LeftUpLeg", @"Position/Hips/LeftUpLeg");
		CreateCollider_LeftLeg(gameObject, "LeftLeg", @"Position/Hips/LeftUpLeg/LeftLeg");
		CreateRigidbody_LeftLeg(gameObject, "LeftLeg", @"Position/Hips/LeftUpLeg/LeftLeg");
		CreateCharacterJoint_LeftLeg(gameObject, "LeftLeg", @"Position/Hips/LeftUpLeg/LeftLeg");
		// Spine1 is reached through LowerBack and Spine, which receive no components; Spine1 alone
		// stands for the torso, and its joint links straight to the hips.
		CreateCollider_Spine1(gameObject, "Spine1", @"Position/Hips/LowerBack/Spine/Spine1");
		CreateRigidbody_Spine1(gameObject, "Spine1", @"Position/Hips/LowerBack/Spine/Spine1");
		CreateCharacterJoint_Spine1(gameObject, "Spine1", @"Position/Hips/LowerBack/Spine/Spine1");
		// Both arms and the head hang from Spine1, so these calls have to stay after the Spine1
		// rigidbody call.
		CreateCollider_LeftArm(gameObject, "LeftArm", @"Position/Hips/LowerBack/Spine/Spine1/LeftShoulder/LeftArm");
		CreateRigidbody_LeftArm(gameObject, "LeftArm", @"Position/Hips/LowerBack/Spine/Spine1/LeftShoulder/LeftArm");
		CreateCharacterJoint_LeftArm(gameObject, "LeftArm", @"Position/Hips/LowerBack/Spine/Spine1/LeftShoulder/LeftArm");
		// The forearm joint looks up the LeftArm body, which is created earlier in this sequence.
		CreateCollider_LeftForeArm(gameObject, "LeftForeArm", @"Position/Hips/LowerBack/Spine/Spine1/LeftShoulder/LeftArm/LeftForeArm");
		CreateRigidbody_LeftForeArm(gameObject, "LeftForeArm", @"Position/Hips/LowerBack/Spine/Spine1/LeftShoulder/LeftArm/LeftForeArm");
		CreateCharacterJoint_LeftForeArm(gameObject, "LeftForeArm", @"Position/Hips/LowerBack/Spine/Spine1/LeftShoulder/LeftArm/LeftForeArm");
		CreateCollider_Head(gameObject, "Head", @"Position/Hips/LowerBack/Spine/Spine1/Neck/Head");
		CreateRigidbody_Head(gameObject, "Head", @"Position/Hips/LowerBack/Spine/Spine1/Neck/Head");
		CreateCharacterJoint_Head(gameObject, "Head", @"Position/Hips/LowerBack/Spine/Spine1/Neck/Head");
		CreateCollider_RightArm(gameObject, "RightArm", @"Position/Hips/LowerBack/Spine/Spine1/RightShoulder/RightArm");
		CreateRigidbody_RightArm(gameObject, "RightArm", @"Position/Hips/LowerBack/Spine/Spine1/RightShoulder/RightArm");
		CreateCharacterJoint_RightArm(gameObject, "RightArm", @"Position/Hips/LowerBack/Spine/Spine1/RightShoulder/RightArm");
		CreateCollider_RightForeArm(gameObject, "RightForeArm", @"Position/Hips/LowerBack/Spine/Spine1/RightShoulder/RightArm/RightForeArm");
		CreateRigidbody_RightForeArm(gameObject, "RightForeArm", @"Position/Hips/LowerBack/Spine/Spine1/RightShoulder/RightArm/RightForeArm");
		CreateCharacterJoint_RightForeArm(gameObject, "RightForeArm", @"Position/Hips/LowerBack/Spine/Spine1/RightShoulder/RightArm/RightForeArm");
		// The right leg comes last, after the whole upper body; its upper joint depends only on
		// the hips body created by the first call.
		CreateCollider_RightUpLeg(gameObject, "RightUpLeg", @"Position/Hips/RightUpLeg");
		CreateRigidbody_RightUpLeg(gameObject, "RightUpLeg", @"Position/Hips/RightUpLeg");
		CreateCharacterJoint_RightUpLeg(gameObject, "RightUpLeg", @"Position/Hips/RightUpLeg");
		CreateCollider_RightLeg(gameObject, "RightLeg", @"Position/Hips/RightUpLeg/RightLeg");
		CreateRigidbody_RightLeg(gameObject, "RightLeg", @"Position/Hips/RightUpLeg/RightLeg");
		CreateCharacterJoint_RightLeg(gameObject, "RightLeg", @"Position/Hips/RightUpLeg/RightLeg");
	}

	/// <summary>
	/// Finds the hips bone, reuses or adds its Rigidbody, then forces every physics setting below,
	/// so a body left over from earlier setup ends up configured the same as a new one.
	/// </summary>
	internal virtual Rigidbody CreateRigidbody_Hips(GameObject gameObject, string name, string path)
	{
		// FindChild walks the slash-separated path below the character; if any segment is missing
		// it returns null and the next line throws, so the bone hierarchy has to exist before this
		// runs.
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		// A GameObject can carry only one Rigidbody, so an existing one is configured instead of
		// adding a second.
		Rigidbody r = child.GetComponent<Rigidbody>();
		if (r == null)
		{
			r = child.AddComponent<Rigidbody>();
		}
		// The field and the list entry refer to the same body that CreateCharacterJoint_Spine1 and
		// both upper-leg joint creators later find through GetComponent.
		hips_Rigidbody = r;
		// Non-kinematic with gravity means the physics engine drives this body rather than
		// animation or the transform.
		r.isKinematic = false;
		r.useGravity = true;
		// 12.5 of the 80 total across all eleven bodies, tied with Spine1 as the heaviest part.
		r.mass = 12.5f;
		r.drag = 0f;
		r.angularDrag = 0.05f;
		// No interpolation and no constraints: the body may move and rotate on every axis, and its
		// pose updates only at physics steps.
		r.interpolation = RigidbodyInterpolation.None;
		r.detectCollisions = true;
		r.constraints = RigidbodyConstraints.None;
		// Appended even when the body was reused, so repeated calls add duplicates.
		allRigidbodies.Add(r);
		return r;
	}

	/// <summary>
	/// Adds a BoxCollider only when the bone has no collider at all.
	/// </summary>
	internal virtual Collider CreateCollider_Hips(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		// GetComponent<Collider> can return any collider type, so a capsule or sphere already on
		// the hips would make the cast below throw InvalidCastException.
		Collider c = child.GetComponent<Collider>();
		if (c == null)
		{
			c = child.AddComponent<BoxCollider>();
		}
		BoxCollider bc = (BoxCollider)c;
		hips_BoxCollider = bc;
		// Size and center are in the bone's local space; with center.x -0.2001535 and half the x
		// size 0.2177335, the box spans about -0.418 to +0.018 along X, almost entirely on the
		// negative side of the bone origin.
		bc.size = new Vector3(0.4354669f, 0.4137754f, 0.2877363f);
		// The y offset of about -1.19e-7 is effectively zero.
		bc.center = new Vector3(-0.2001535f, -1.192093E-07f, -0.05800466f);
		c.isTrigger = false;
		// A null material makes the collider use the scene's default physic material, replacing
		// any material set on a reused collider.
		c.material = null;
		allColliders.Add(c);
		return c;
	}

	/// <summary>
	/// Every capsule creator follows one pattern. Height runs along the local X axis, center.x is
	/// minus half the height so the capsule starts at the bone origin and extends toward negative
	/// X, and the radius is a fixed fraction of the height. For the upper leg, 0.4319558 / 2 =
	/// 0.2159779 for the center and 0.4319558 × 0.3 ≈ 0.1295868 for the radius.
	/// </summary>
	internal virtual Collider CreateCollider_LeftUpLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Collider c = child.GetComponent<Collider>();
		if (c == null)
		{
			c = child.AddComponent<CapsuleCollider>();
		}
		// Throws if the bone already holds a collider of another shape.
		CapsuleCollider cc = (CapsuleCollider)c;
		leftUpLeg_CapsuleCollider = cc;
		cc.height = 0.4319558f;
		cc.center = new Vector3(-0.2159779f, 0f, 0f);
		cc.radius = 0.1295868f;
		// Direction 0 selects the X axis in Unity's capsule convention, where 1 is Y and 2 is Z.
		cc.direction = 0;
		c.isTrigger = false;
		c.material = null;
		allColliders.Add(c);
		return c;
	}

	/// <summary>
	/// Same setup as the hips body except for mass 7.5, the value shared by all four leg parts.
	/// </summary>
	internal virtual Rigidbody CreateRigidbody_LeftUpLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Rigidbody r = child.GetComponent<Rigidbody>();
		if (r == null)
		{
			r = child.AddComponent<Rigidbody>();
		}
		leftUpLeg_Rigidbody = r;
		r.isKinematic = false;
		r.useGravity = true;
		r.mass = 7.5f;
		r.drag = 0f;
		r.angularDrag = 0.05f;
		r.interpolation = RigidbodyInterpolation.None;
		r.detectCollisions = true;
		r.constraints = RigidbodyConstraints.None;
		allRigidbodies.Add(r);
		return r;
	}

	/// <summary>
	/// Joint from the left upper leg to the hips. Every joint creator follows the same steps: reuse
	/// or add the joint, make it unbreakable, set anchor and axes in the bone's local space, write
	/// the four angle limits, then look up the parent's Rigidbody by path.
	/// </summary>
	internal virtual CharacterJoint CreateCharacterJoint_LeftUpLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		CharacterJoint c = child.GetComponent<CharacterJoint>();
		if (c == null)
		{
			c = child.AddComponent<CharacterJoint>();
		}
		CharacterJoint cj = c;
		leftUpLeg_CharacterJoint = cj;
		// Infinite break force and torque mean the physics engine never removes this joint,
		// however hard the ragdoll is hit.
		cj.breakForce = float.PositiveInfinity;
		cj.breakTorque = float.PositiveInfinity;
		// The anchor is the bone origin, the same point where the capsule starts.
		cj.anchor = new Vector3(0f, 0f, 0f);
		// Twist turns about this axis, here local -Y, so the sign of twist angles is reversed
		// compared with the +Y axis used by Spine1 and the head.
		cj.axis = new Vector3(0f, -1f, 0f);
		cj.swingAxis = new Vector3(0f, 0f, 1f);
		// SoftJointLimit is a struct, so the property returns a copy; the copy is edited and then
		// assigned back, and without that assignment the joint would keep its old limit.
		SoftJointLimit j = cj.lowTwistLimit;
		// The upper leg twists from -20 to 70 degrees, a 90-degree span that is not symmetric
		// about the rest pose.
		j.limit = -20;
		SoftJointLimitSpring j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j.bounciness = 0;
		cj.lowTwistLimit = j;
		SoftJointLimit j1 = cj.highTwistLimit;
		j1.limit = 70;
		j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j1.bounciness = 0;
		cj.highTwistLimit = j1;
		// Swing1 allows 30 degrees about swingAxis; swing2, about the axis perpendicular to both
		// axis and swingAxis, is given 0 below.
		SoftJointLimit j2 = cj.swing1Limit;
		j2.limit = 30;
		SoftJointLimitSpring j2_spring = cj.swingLimitSpring;
		j2_spring.spring = 0;
		j2_spring.damper = 0;
		j2.bounciness = 0;
		cj.swing1Limit = j2;
		SoftJointLimit j3 = cj.swing2Limit;
		j3.limit = 0;
		SoftJointLimitSpring j3_spring = cj.swingLimitSpring;
		j3_spring.spring = 0;
		j3_spring.damper = 0;
		j3.bounciness = 0;
		cj.swing2Limit = j3;
		// The parent path is written out here rather than derived from the path argument, so
		// renaming a bone means editing both the call in CreateRagdollComponents and this lookup.
		Transform connectedBodyT = gameObject.transform.FindChild(@"Position/Hips");
		// A missing parent only logs a warning; with connectedBody null, the joint anchors the
		// limb to a fixed point in world space.
		if (connectedBodyT == null)
		{
			Debug.LogWarning("parentGameObject for " + child.name + " not found! Maybe initalisation is not yet done.");
			cj.connectedBody = null;
		}
		else
		{
			// Takes whatever Rigidbody the hips carry at this moment, which is why
			// CreateRigidbody_Hips runs first; if the hips have none, this yields null with no
			// warning.
			cj.connectedBody = connectedBodyT.gameObject.GetComponent<Rigidbody>();
		}
		// Appended on every call, whether the joint was reused or added.
		allCharacterJoints.Add(cj);
		return cj;
	}

	/// <summary>
	/// Lower-leg capsule: the radius is a quarter of the height, 0.5660489 × 0.25 ≈ 0.1415122, and
	/// center.x = -0.5660489 / 2 ≈ -0.2830245.
	/// </summary>
	internal virtual Collider CreateCollider_LeftLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Collider c = child.GetComponent<Collider>();
		if (c == null)
		{
			c = child.AddComponent<CapsuleCollider>();
		}
		CapsuleCollider cc = (CapsuleCollider)c;
		leftLeg_CapsuleCollider = cc;
		cc.height = 0.5660489f;
		cc.center = new Vector3(-0.2830245f, 0f, 0f);
		cc.radius = 0.1415122f;
		cc.direction = 0;
		c.isTrigger = false;
		c.material = null;
		allColliders.Add(c);
		return c;
	}

	/// <summary>
	/// Same 7.5 mass as the upper leg.
	/// </summary>
	internal virtual Rigidbody CreateRigidbody_LeftLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Rigidbody r = child.GetComponent<Rigidbody>();
		if (r == null)
		{
			r = child.AddComponent<Rigidbody>();
		}
		leftLeg_Rigidbody = r;
		r.isKinematic = false;
		r.useGravity = true;
		r.mass = 7.5f;
		r.drag = 0f;
		r.angularDrag = 0.05f;
		r.interpolation = RigidbodyInterpolation.None;
		r.detectCollisions = true;
		r.constraints = RigidbodyConstraints.None;
		allRigidbodies.Add(r);
		return r;
	}

	/// <summary>
	/// Knee joint to the left upper leg: only twist moves, from -80 to 0 degrees, and both swing
	/// limits are 0.
	/// </summary>
	internal virtual CharacterJoint CreateCharacterJoint_LeftLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		CharacterJoint c = child.GetComponent<CharacterJoint>();
		if (c == null)
		{
			c = child.AddComponent<CharacterJoint>();
		}
		CharacterJoint cj = c;
		leftLeg_CharacterJoint = cj;
		cj.breakForce = float.PositiveInfinity;
		cj.breakTorque = float.PositiveInfinity;
		cj.anchor = new Vector3(0f, 0f, 0f);
		cj.axis = new Vector3(0f, -1f, 0f);
		cj.swingAxis = new Vector3(0f, 0f, 1f);
		SoftJointLimit j = cj.lowTwistLimit;
		// With the high limit at 0, the lower leg can turn only one way from its rest pose, by up
		// to 80 degrees.
		j.limit = -80;
		SoftJointLimitSpring j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j.bounciness = 0;
		cj.lowTwistLimit = j;
		SoftJointLimit j1 = cj.highTwistLimit;
		j1.limit = 0;
		j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j1.bounciness = 0;
		cj.highTwistLimit = j1;
		SoftJointLimit j2 = cj.swing1Limit;
		j2.limit = 0;
		SoftJointLimitSpring j2_spring = cj.swingLimitSpring;
		j2_spring.spring = 0;
		j2_spring.damper = 0;
		j2.bounciness = 0;
		cj.swing1Limit = j2;
		SoftJointLimit j3 = cj.swing2Limit;
		j3.limit = 0;
		SoftJointLimitSpring j3_spring = cj.swingLimitSpring;
		j3_spring.spring = 0;
		j3_spring.damper = 0;
		j3.bounciness = 0;
		cj.swing2Limit = j3;
		// The parent is the upper leg, whose body CreateRagdollComponents creates earlier in its
		// sequence.
		Transform connectedBodyT = gameObject.transform.FindChild(@"Position/Hips/LeftUpLeg");
		if (connectedBodyT == null)
		{
			Debug.LogWarning("parentGameObject for " + child.name + " not found! Maybe initalisation is not yet done.");
			cj.connectedBody = null;
		}
		else
		{
			cj.connectedBody = connectedBodyT.gameObject.GetComponent<Rigidbody>();
		}
		allCharacterJoints.Add(cj);
		return cj;
	}

	/// <summary>
	/// Spine1 box: center.x is minus half the x size (0.142309 / 2 ≈ 0.0711546), so the box begins
	/// at the bone origin and extends along negative X, centered in y and offset slightly in z.
	/// </summary>
	internal virtual Collider CreateCollider_Spine1(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Collider c = child.GetComponent<Collider>();
		if (c == null)
		{
			c = child.AddComponent<BoxCollider>();
		}
		BoxCollider bc = (BoxCollider)c;
		spine1_BoxCollider = bc;
		bc.size = new Vector3(0.142309f, 0.4137754f, 0.2927291f);
		bc.center = new Vector3(-0.07115461f, -8.940697E-08f, 0.01604874f);
		c.isTrigger = false;
		c.material = null;
		allColliders.Add(c);
		return c;
	}

	/// <summary>
	/// Mass 12.5, the same as the hips.
	/// </summary>
	internal virtual Rigidbody CreateRigidbody_Spine1(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Rigidbody r = child.GetComponent<Rigidbody>();
		if (r == null)
		{
			r = child.AddComponent<Rigidbody>();
		}
		spine1_Rigidbody = r;
		r.isKinematic = false;
		r.useGravity = true;
		r.mass = 12.5f;
		r.drag = 0f;
		r.angularDrag = 0.05f;
		r.interpolation = RigidbodyInterpolation.None;
		r.detectCollisions = true;
		r.constraints = RigidbodyConstraints.None;
		allRigidbodies.Add(r);
		return r;
	}

	/// <summary>
	/// Torso joint to the hips with +Y as the twist axis: twist from -20 to 20 degrees, 10 degrees
	/// of swing1 and 0 for swing2.
	/// </summary>
	internal virtual CharacterJoint CreateCharacterJoint_Spine1(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		CharacterJoint c = child.GetComponent<CharacterJoint>();
		if (c == null)
		{
			c = child.AddComponent<CharacterJoint>();
		}
		CharacterJoint cj = c;
		spine1_CharacterJoint = cj;
		cj.breakForce = float.PositiveInfinity;
		cj.breakTorque = float.PositiveInfinity;
		cj.anchor = new Vector3(0f, 0f, 0f);
		cj.axis = new Vector3(0f, 1f, 0f);
		cj.swingAxis = new Vector3(0f, 0f, 1f);
		SoftJointLimit j = cj.lowTwistLimit;
		j.limit = -20;
		SoftJointLimitSpring j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j.bounciness = 0;
		cj.lowTwistLimit = j;
		SoftJointLimit j1 = cj.highTwistLimit;
		j1.limit = 20;
		j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j1.bounciness = 0;
		cj.highTwistLimit = j1;
		SoftJointLimit j2 = cj.swing1Limit;
		j2.limit = 10;
		SoftJointLimitSpring j2_spring = cj.swingLimitSpring;
		j2_spring.spring = 0;
		j2_spring.damper = 0;
		j2.bounciness = 0;
		cj.swing1Limit = j2;
		SoftJointLimit j3 = cj.swing2Limit;
		j3.limit = 0;
		SoftJointLimitSpring j3_spring = cj.swingLimitSpring;
		j3_spring.spring = 0;
		j3_spring.damper = 0;
		j3.bounciness = 0;
		cj.swing2Limit = j3;
		// Linked to the hips directly, skipping LowerBack and Spine, which have no bodies.
		Transform connectedBodyT = gameObject.transform.FindChild(@"Position/Hips");
		if (connectedBodyT == null)
		{
			Debug.LogWarning("parentGameObject for " + child.name + " not found! Maybe initalisation is not yet done.");
			cj.connectedBody = null;
		}
		else
		{
			cj.connectedBody = connectedBodyT.gameObject.GetComponent<Rigidbody>();
		}
		allCharacterJoints.Add(cj);
		return cj;
	}

	/// <summary>
	/// Upper-arm capsule: the radius is a quarter of the height, 0.2779641 × 0.25 ≈ 0.0694910, and
	/// center.x ≈ -0.2779641 / 2.
	/// </summary>
	internal virtual Collider CreateCollider_LeftArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Collider c = child.GetComponent<Collider>();
		if (c == null)
		{
			c = child.AddComponent<CapsuleCollider>();
		}
		CapsuleCollider cc = (CapsuleCollider)c;
		leftArm_CapsuleCollider = cc;
		cc.height = 0.2779641f;
		cc.center = new Vector3(-0.138982f, 0f, 0f);
		cc.radius = 0.06949101f;
		cc.direction = 0;
		c.isTrigger = false;
		c.material = null;
		allColliders.Add(c);
		return c;
	}

	/// <summary>
	/// Mass 5, shared by both arm segments on each side and by the head.
	/// </summary>
	internal virtual Rigidbody CreateRigidbody_LeftArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Rigidbody r = child.GetComponent<Rigidbody>();
		if (r == null)
		{
			r = child.AddComponent<Rigidbody>();
		}
		leftArm_Rigidbody = r;
		r.isKinematic = false;
		r.useGravity = true;
		r.mass = 5f;
		r.drag = 0f;
		r.angularDrag = 0.05f;
		r.interpolation = RigidbodyInterpolation.None;
		r.detectCollisions = true;
		r.constraints = RigidbodyConstraints.None;
		allRigidbodies.Add(r);
		return r;
	}

	/// <summary>
	/// Shoulder joint to Spine1 with twist about local +X: twist from -70 to 10 degrees and 50
	/// degrees of swing1.
	/// </summary>
	internal virtual CharacterJoint CreateCharacterJoint_LeftArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		CharacterJoint c = child.GetComponent<CharacterJoint>();
		if (c == null)
		{
			c = child.AddComponent<CharacterJoint>();
		}
		CharacterJoint cj = c;
		leftArm_CharacterJoint = cj;
		cj.breakForce = float.PositiveInfinity;
		cj.breakTorque = float.PositiveInfinity;
		cj.anchor = new Vector3(0f, 0f, 0f);
		// Twist about X, the same axis the arm capsule lies along, so this joint rolls the upper
		// arm around its own length.
		cj.axis = new Vector3(1f, 0f, 0f);
		cj.swingAxis = new Vector3(0f, 0f, 1f);
		SoftJointLimit j = cj.lowTwistLimit;
		j.limit = -70;
		SoftJointLimitSpring j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j.bounciness = 0;
		cj.lowTwistLimit = j;
		SoftJointLimit j1 = cj.highTwistLimit;
		j1.limit = 10;
		j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j1.bounciness = 0;
		cj.highTwistLimit = j1;
		SoftJointLimit j2 = cj.swing1Limit;
		j2.limit = 50;
		SoftJointLimitSpring j2_spring = cj.swingLimitSpring;
		j2_spring.spring = 0;
		j2_spring.damper = 0;
		j2.bounciness = 0;
		cj.swing1Limit = j2;
		SoftJointLimit j3 = cj.swing2Limit;
		j3.limit = 0;
		SoftJointLimitSpring j3_spring = cj.swingLimitSpring;
		j3_spring.spring = 0;
		j3_spring.damper = 0;
		j3.bounciness = 0;
		cj.swing2Limit = j3;
		// The parent is Spine1, not the shoulder bone, which carries no components.
		Transform connectedBodyT = gameObject.transform.FindChild(@"Position/Hips/LowerBack/Spine/Spine1");
		if (connectedBodyT == null)
		{
			Debug.LogWarning("parentGameObject for " + child.name + " not found! Maybe initalisation is not yet done.");
			cj.connectedBody = null;
		}
		else
		{
			cj.connectedBody = connectedBodyT.gameObject.GetComponent<Rigidbody>();
		}
		allCharacterJoints.Add(cj);
		return cj;
	}

	/// <summary>
	/// Forearm capsule: the radius is a fifth of the height, 0.4707803 × 0.2 ≈ 0.0941561, and
	/// center.x = -0.4707803 / 2 ≈ -0.2353902.
	/// </summary>
	internal virtual Collider CreateCollider_LeftForeArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Collider c = child.GetComponent<Collider>();
		if (c == null)
		{
			c = child.AddComponent<CapsuleCollider>();
		}
		CapsuleCollider cc = (CapsuleCollider)c;
		leftForeArm_CapsuleCollider = cc;
		cc.height = 0.4707803f;
		cc.center = new Vector3(-0.2353902f, 0f, 0f);
		cc.radius = 0.09415606f;
		cc.direction = 0;
		c.isTrigger = false;
		c.material = null;
		allColliders.Add(c);
		return c;
	}

	internal virtual Rigidbody CreateRigidbody_LeftForeArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Rigidbody r = child.GetComponent<Rigidbody>();
		if (r == null)
		{
			r = child.AddComponent<Rigidbody>();
		}
		leftForeArm_Rigidbody = r;
		r.isKinematic = false;
		r.useGravity = true;
		r.mass = 5f;
		r.drag = 0f;
		r.angularDrag = 0.05f;
		r.interpolation = RigidbodyInterpolation.None;
		r.detectCollisions = true;
		r.constraints = RigidbodyConstraints.None;
		allRigidbodies.Add(r);
		return r;
	}

	/// <summary>
	/// Elbow joint to LeftArm: twist about local Z from -90 to 0 degrees with both swing limits 0,
	/// so the forearm bends only one way.
	/// </summary>
	internal virtual CharacterJoint CreateCharacterJoint_LeftForeArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		CharacterJoint c = child.GetComponent<CharacterJoint>();
		if (c == null)
		{
			c = child.AddComponent<CharacterJoint>();
		}
		CharacterJoint cj = c;
		leftForeArm_CharacterJoint = cj;
		cj.breakForce = float.PositiveInfinity;
		cj.breakTorque = float.PositiveInfinity;
		cj.anchor = new Vector3(0f, 0f, 0f);
		// The twist axis is Z here instead of the X used at the shoulder, so the forearm turns
		// across its length rather than rolling along it.
		cj.axis = new Vector3(0f, 0f, 1f);
		// The swing axis is +Y here; the right forearm uses -Y.
		cj.swingAxis = new Vector3(0f, 1f, 0f);
		SoftJointLimit j = cj.lowTwistLimit;
		j.limit = -90;
		SoftJointLimitSpring j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j.bounciness = 0;
		cj.lowTwistLimit = j;
		SoftJointLimit j1 = cj.highTwistLimit;
		j1.limit = 0;
		j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j1.bounciness = 0;
		cj.highTwistLimit = j1;
		SoftJointLimit j2 = cj.swing1Limit;
		j2.limit = 0;
		SoftJointLimitSpring j2_spring = cj.swingLimitSpring;
		j2_spring.spring = 0;
		j2_spring.damper = 0;
		j2.bounciness = 0;
		cj.swing1Limit = j2;
		SoftJointLimit j3 = cj.swing2Limit;
		j3.limit = 0;
		SoftJointLimitSpring j3_spring = cj.swingLimitSpring;
		j3_spring.spring = 0;
		j3_spring.damper = 0;
		j3.bounciness = 0;
		cj.swing2Limit = j3;
		// The parent is LeftArm, so this call depends on CreateRigidbody_LeftArm having run.
		Transform connectedBodyT = gameObject.transform.FindChild(@"Position/Hips/LowerBack/Spine/Spine1/LeftShoulder/LeftArm");
		if (connectedBodyT == null)
		{
			Debug.LogWarning("parentGameObject for " + child.name + " not found! Maybe initalisation is not yet done.");
			cj.connectedBody = null;
		}
		else
		{
			cj.connectedBody = connectedBodyT.gameObject.GetComponent<Rigidbody>();
		}
		allCharacterJoints.Add(cj);
		return cj;
	}

	/// <summary>
	/// Head sphere: center.x equals minus the radius (0.1034439), so the sphere's surface touches
	/// the head bone origin and the ball lies along negative X like the limb capsules.
	/// </summary>
	internal virtual Collider CreateCollider_Head(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Collider c = child.GetComponent<Collider>();
		if (c == null)
		{
			// Adds a sphere only when no collider exists; an existing collider of another shape
			// makes the cast below throw.
			c = child.AddComponent<SphereCollider>();
		}
		SphereCollider sc = (SphereCollider)c;
		head_SphereCollider = sc;
		sc.radius = 0.1034439f;
		sc.center = new Vector3(-0.1034439f, 0f, 0f);
		c.isTrigger = false;
		c.material = null;
		allColliders.Add(c);
		return c;
	}

	/// <summary>
	/// Head mass 5, the same as each arm segment.
	/// </summary>
	internal virtual Rigidbody CreateRigidbody_Head(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Rigidbody r = child.GetComponent<Rigidbody>();
		if (r == null)
		{
			r = child.AddComponent<Rigidbody>();
		}
		head_Rigidbody = r;
		r.isKinematic = false;
		r.useGravity = true;
		r.mass = 5f;
		r.drag = 0f;
		r.angularDrag = 0.05f;
		r.interpolation = RigidbodyInterpolation.None;
		r.detectCollisions = true;
		r.constraints = RigidbodyConstraints.None;
		allRigidbodies.Add(r);
		return r;
	}

	/// <summary>
	/// Neck joint to Spine1 with +Y twist from -40 to 25 degrees and 25 degrees of swing1.
	/// </summary>
	internal virtual CharacterJoint CreateCharacterJoint_Head(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		CharacterJoint c = child.GetComponent<CharacterJoint>();
		if (c == null)
		{
			c = child.AddComponent<CharacterJoint>();
		}
		CharacterJoint cj = c;
		head_CharacterJoint = cj;
		cj.breakForce = float.PositiveInfinity;
		cj.breakTorque = float.PositiveInfinity;
		cj.anchor = new Vector3(0f, 0f, 0f);
		cj.axis = new Vector3(0f, 1f, 0f);
		cj.swingAxis = new Vector3(0f, 0f, 1f);
		SoftJointLimit j = cj.lowTwistLimit;
		j.limit = -40;
		SoftJointLimitSpring j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j.bounciness = 0;
		cj.lowTwistLimit = j;
		SoftJointLimit j1 = cj.highTwistLimit;
		j1.limit = 25;
		j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j1.bounciness = 0;
		cj.highTwistLimit = j1;
		SoftJointLimit j2 = cj.swing1Limit;
		j2.limit = 25;
		SoftJointLimitSpring j2_spring = cj.swingLimitSpring;
		j2_spring.spring = 0;
		j2_spring.damper = 0;
		j2.bounciness = 0;
		cj.swing1Limit = j2;
		SoftJointLimit j3 = cj.swing2Limit;
		j3.limit = 0;
		SoftJointLimitSpring j3_spring = cj.swingLimitSpring;
		j3_spring.spring = 0;
		j3_spring.damper = 0;
		j3.bounciness = 0;
		cj.swing2Limit = j3;
		// The head joins Spine1 directly; the Neck bone in its path gets no body.
		Transform connectedBodyT = gameObject.transform.FindChild(@"Position/Hips/LowerBack/Spine/Spine1");
		if (connectedBodyT == null)
		{
			Debug.LogWarning("parentGameObject for " + child.name + " not found! Maybe initalisation is not yet done.");
			cj.connectedBody = null;
		}
		else
		{
			cj.connectedBody = connectedBodyT.gameObject.GetComponent<Rigidbody>();
		}
		allCharacterJoints.Add(cj);
		return cj;
	}

	/// <summary>
	/// Same dimensions as CreateCollider_LeftArm, so both upper arms are identical capsules.
	/// </summary>
	internal virtual Collider CreateCollider_RightArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Collider c = child.GetComponent<Collider>();
		if (c == null)
		{
			c = child.AddComponent<CapsuleCollider>();
		}
		CapsuleCollider cc = (CapsuleCollider)c;
		rightArm_CapsuleCollider = cc;
		cc.height = 0.2779641f;
		cc.center = new Vector3(-0.138982f, 0f, 0f);
		cc.radius = 0.06949101f;
		cc.direction = 0;
		c.isTrigger = false;
		c.material = null;
		allColliders.Add(c);
		return c;
	}

	/// <summary>
	/// Right upper-arm body with mass 5.
	/// </summary>
	internal virtual Rigidbody CreateRigidbody_RightArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Rigidbody r = child.GetComponent<Rigidbody>();
		if (r == null)
		{
			r = child.AddComponent<Rigidbody>();
		}
		rightArm_Rigidbody = r;
		r.isKinematic = false;
		r.useGravity = true;
		r.mass = 5f;
		r.drag = 0f;
		r.angularDrag = 0.05f;
		r.interpolation = RigidbodyInterpolation.None;
		r.detectCollisions = true;
		r.constraints = RigidbodyConstraints.None;
		allRigidbodies.Add(r);
		return r;
	}

	/// <summary>
	/// Mirror of the left shoulder joint with identical axes and limits: twist from -70 to 10 about
	/// +X, and 50 degrees of swing1.
	/// </summary>
	internal virtual CharacterJoint CreateCharacterJoint_RightArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		CharacterJoint c = child.GetComponent<CharacterJoint>();
		if (c == null)
		{
			c = child.AddComponent<CharacterJoint>();
		}
		CharacterJoint cj = c;
		rightArm_CharacterJoint = cj;
		cj.breakForce = float.PositiveInfinity;
		cj.breakTorque = float.PositiveInfinity;
		cj.anchor = new Vector3(0f, 0f, 0f);
		cj.axis = new Vector3(1f, 0f, 0f);
		cj.swingAxis = new Vector3(0f, 0f, 1f);
		SoftJointLimit j = cj.lowTwistLimit;
		j.limit = -70;
		SoftJointLimitSpring j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j.bounciness = 0;
		cj.lowTwistLimit = j;
		SoftJointLimit j1 = cj.highTwistLimit;
		j1.limit = 10;
		j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j1.bounciness = 0;
		cj.highTwistLimit = j1;
		SoftJointLimit j2 = cj.swing1Limit;
		j2.limit = 50;
		SoftJointLimitSpring j2_spring = cj.swingLimitSpring;
		j2_spring.spring = 0;
		j2_spring.damper = 0;
		j2.bounciness = 0;
		cj.swing1Limit = j2;
		SoftJointLimit j3 = cj.swing2Limit;
		j3.limit = 0;
		SoftJointLimitSpring j3_spring = cj.swingLimitSpring;
		j3_spring.spring = 0;
		j3_spring.damper = 0;
		j3.bounciness = 0;
		cj.swing2Limit = j3;
		Transform connectedBodyT = gameObject.transform.FindChild(@"Position/Hips/LowerBack/Spine/Spine1");
		if (connectedBodyT == null)
		{
			Debug.LogWarning("parentGameObject for " + child.name + " not found! Maybe initalisation is not yet done.");
			cj.connectedBody = null;
		}
		else
		{
			cj.connectedBody = connectedBodyT.gameObject.GetComponent<Rigidbody>();
		}
		allCharacterJoints.Add(cj);
		return cj;
	}

	/// <summary>
	/// Right forearm capsule; its values differ from the left side only in the last digits and keep
	/// the radius at a fifth of the height, 0.4707810 × 0.2 = 0.0941562.
	/// </summary>
	internal virtual Collider CreateCollider_RightForeArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Collider c = child.GetComponent<Collider>();
		if (c == null)
		{
			c = child.AddComponent<CapsuleCollider>();
		}
		CapsuleCollider cc = (CapsuleCollider)c;
		rightForeArm_CapsuleCollider = cc;
		cc.height = 0.4707810f;
		cc.center = new Vector3(-0.2353905f, 0f, 0f);
		cc.radius = 0.09415620f;
		cc.direction = 0;
		c.isTrigger = false;
		c.material = null;
		allColliders.Add(c);
		return c;
	}

	/// <summary>
	/// Mass 5, like the left forearm.
	/// </summary>
	internal virtual Rigidbody CreateRigidbody_RightForeArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Rigidbody r = child.GetComponent<Rigidbody>();
		if (r == null)
		{
			r = child.AddComponent<Rigidbody>();
		}
		rightForeArm_Rigidbody = r;
		r.isKinematic = false;
		r.useGravity = true;
		r.mass = 5f;
		r.drag = 0f;
		r.angularDrag = 0.05f;
		r.interpolation = RigidbodyInterpolation.None;
		r.detectCollisions = true;
		r.constraints = RigidbodyConstraints.None;
		allRigidbodies.Add(r);
		return r;
	}

	/// <summary>
	/// Right elbow joint to RightArm with the same limits as the left, but swingAxis is -Y instead
	/// of +Y, mirroring the swing direction across the body.
	/// </summary>
	internal virtual CharacterJoint CreateCharacterJoint_RightForeArm(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		CharacterJoint c = child.GetComponent<CharacterJoint>();
		if (c == null)
		{
			c = child.AddComponent<CharacterJoint>();
		}
		CharacterJoint cj = c;
		rightForeArm_CharacterJoint = cj;
		cj.breakForce = float.PositiveInfinity;
		cj.breakTorque = float.PositiveInfinity;
		cj.anchor = new Vector3(0f, 0f, 0f);
		cj.axis = new Vector3(0f, 0f, 1f);
		cj.swingAxis = new Vector3(0f, -1f, 0f);
		SoftJointLimit j = cj.lowTwistLimit;
		j.limit = -90;
		SoftJointLimitSpring j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j.bounciness = 0;
		cj.lowTwistLimit = j;
		SoftJointLimit j1 = cj.highTwistLimit;
		j1.limit = 0;
		j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j1.bounciness = 0;
		cj.highTwistLimit = j1;
		SoftJointLimit j2 = cj.swing1Limit;
		j2.limit = 0;
		SoftJointLimitSpring j2_spring = cj.swingLimitSpring;
		j2_spring.spring = 0;
		j2_spring.damper = 0;
		j2.bounciness = 0;
		cj.swing1Limit = j2;
		SoftJointLimit j3 = cj.swing2Limit;
		j3.limit = 0;
		SoftJointLimitSpring j3_spring = cj.swingLimitSpring;
		j3_spring.spring = 0;
		j3_spring.damper = 0;
		j3.bounciness = 0;
		cj.swing2Limit = j3;
		// The parent is RightArm, whose body CreateRagdollComponents creates before this joint.
		Transform connectedBodyT = gameObject.transform.FindChild(@"Position/Hips/LowerBack/Spine/Spine1/RightShoulder/RightArm");
		if (connectedBodyT == null)
		{
			Debug.LogWarning("parentGameObject for " + child.name + " not found! Maybe initalisation is not yet done.");
			cj.connectedBody = null;
		}
		else
		{
			cj.connectedBody = connectedBodyT.gameObject.GetComponent<Rigidbody>();
		}
		allCharacterJoints.Add(cj);
		return cj;
	}

	/// <summary>
	/// Right upper-leg capsule with the same height and center as the left and radius 0.1295867,
	/// still about 0.3 of the height.
	/// </summary>
	internal virtual Collider CreateCollider_RightUpLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Collider c = child.GetComponent<Collider>();
		if (c == null)
		{
			c = child.AddComponent<CapsuleCollider>();
		}
		CapsuleCollider cc = (CapsuleCollider)c;
		rightUpLeg_CapsuleCollider = cc;
		cc.height = 0.4319558f;
		cc.center = new Vector3(-0.2159779f, 0f, 0f);
		cc.radius = 0.1295867f;
		cc.direction = 0;
		c.isTrigger = false;
		c.material = null;
		allColliders.Add(c);
		return c;
	}

	/// <summary>
	/// Right upper-leg body with mass 7.5.
	/// </summary>
	internal virtual Rigidbody CreateRigidbody_RightUpLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Rigidbody r = child.GetComponent<Rigidbody>();
		if (r == null)
		{
			r = child.AddComponent<Rigidbody>();
		}
		rightUpLeg_Rigidbody = r;
		r.isKinematic = false;
		r.useGravity = true;
		r.mass = 7.5f;
		r.drag = 0f;
		r.angularDrag = 0.05f;
		r.interpolation = RigidbodyInterpolation.None;
		r.detectCollisions = true;
		r.constraints = RigidbodyConstraints.None;
		allRigidbodies.Add(r);
		return r;
	}

	/// <summary>
	/// Right hip joint to the hips with the same axes and limits as the left: -Y twist from -20 to
	/// 70 degrees, and 30 degrees of swing1.
	/// </summary>
	internal virtual CharacterJoint CreateCharacterJoint_RightUpLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		CharacterJoint c = child.GetComponent<CharacterJoint>();
		if (c == null)
		{
			c = child.AddComponent<CharacterJoint>();
		}
		CharacterJoint cj = c;
		rightUpLeg_CharacterJoint = cj;
		cj.breakForce = float.PositiveInfinity;
		cj.breakTorque = float.PositiveInfinity;
		cj.anchor = new Vector3(0f, 0f, 0f);
		cj.axis = new Vector3(0f, -1f, 0f);
		cj.swingAxis = new Vector3(0f, 0f, 1f);
		SoftJointLimit j = cj.lowTwistLimit;
		j.limit = -20;
		SoftJointLimitSpring j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j.bounciness = 0;
		cj.lowTwistLimit = j;
		SoftJointLimit j1 = cj.highTwistLimit;
		j1.limit = 70;
		j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j1.bounciness = 0;
		cj.highTwistLimit = j1;
		SoftJointLimit j2 = cj.swing1Limit;
		j2.limit = 30;
		SoftJointLimitSpring j2_spring = cj.swingLimitSpring;
		j2_spring.spring = 0;
		j2_spring.damper = 0;
		j2.bounciness = 0;
		cj.swing1Limit = j2;
		SoftJointLimit j3 = cj.swing2Limit;
		j3.limit = 0;
		SoftJointLimitSpring j3_spring = cj.swingLimitSpring;
		j3_spring.spring = 0;
		j3_spring.damper = 0;
		j3.bounciness = 0;
		cj.swing2Limit = j3;
		// Resolves the hips body created by the very first call in CreateRagdollComponents.
		Transform connectedBodyT = gameObject.transform.FindChild(@"Position/Hips");
		if (connectedBodyT == null)
		{
			Debug.LogWarning("parentGameObject for " + child.name + " not found! Maybe initalisation is not yet done.");
			cj.connectedBody = null;
		}
		else
		{
			cj.connectedBody = connectedBodyT.gameObject.GetComponent<Rigidbody>();
		}
		allCharacterJoints.Add(cj);
		return cj;
	}

	/// <summary>
	/// Right lower-leg capsule: radius 0.5660492 × 0.25 ≈ 0.1415123 and center.x ≈ -0.5660492 / 2.
	/// </summary>
	internal virtual Collider CreateCollider_RightLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Collider c = child.GetComponent<Collider>();
		if (c == null)
		{
			c = child.AddComponent<CapsuleCollider>();
		}
		CapsuleCollider cc = (CapsuleCollider)c;
		rightLeg_CapsuleCollider = cc;
		cc.height = 0.5660492f;
		cc.center = new Vector3(-0.2830246f, 0f, 0f);
		cc.radius = 0.1415123f;
		cc.direction = 0;
		c.isTrigger = false;
		c.material = null;
		allColliders.Add(c);
		return c;
	}

	/// <summary>
	/// Last body created; after one run, allRigidbodies holds all eleven.
	/// </summary>
	internal virtual Rigidbody CreateRigidbody_RightLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		Rigidbody r = child.GetComponent<Rigidbody>();
		if (r == null)
		{
			r = child.AddComponent<Rigidbody>();
		}
		rightLeg_Rigidbody = r;
		r.isKinematic = false;
		r.useGravity = true;
		r.mass = 7.5f;
		r.drag = 0f;
		r.angularDrag = 0.05f;
		r.interpolation = RigidbodyInterpolation.None;
		r.detectCollisions = true;
		r.constraints = RigidbodyConstraints.None;
		allRigidbodies.Add(r);
		return r;
	}

	/// <summary>
	/// Right knee joint to RightUpLeg: twist from -80 to 0 degrees about -Y, with both swings at 0.
	/// As the final call of a run, it brings allCharacterJoints to ten entries.
	/// </summary>
	internal virtual CharacterJoint CreateCharacterJoint_RightLeg(GameObject gameObject, string name, string path)
	{
		Transform transform = gameObject.transform.FindChild(path);
		GameObject child = transform.gameObject;
		CharacterJoint c = child.GetComponent<CharacterJoint>();
		if (c == null)
		{
			c = child.AddComponent<CharacterJoint>();
		}
		CharacterJoint cj = c;
		rightLeg_CharacterJoint = cj;
		cj.breakForce = float.PositiveInfinity;
		cj.breakTorque = float.PositiveInfinity;
		cj.anchor = new Vector3(0f, 0f, 0f);
		cj.axis = new Vector3(0f, -1f, 0f);
		cj.swingAxis = new Vector3(0f, 0f, 1f);
		SoftJointLimit j = cj.lowTwistLimit;
		j.limit = -80;
		SoftJointLimitSpring j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j.bounciness = 0;
		cj.lowTwistLimit = j;
		SoftJointLimit j1 = cj.highTwistLimit;
		j1.limit = 0;
		j_spring = cj.twistLimitSpring;
		j_spring.spring = 0;
		j_spring.damper = 0;
		j1.bounciness = 0;
		cj.highTwistLimit = j1;
		SoftJointLimit j2 = cj.swing1Limit;
		j2.limit = 0;
		SoftJointLimitSpring j2_spring = cj.swingLimitSpring;
		j2_spring.spring = 0;
		j2_spring.damper = 0;
		j2.bounciness = 0;
		cj.swing1Limit = j2;
		SoftJointLimit j3 = cj.swing2Limit;
		j3.limit = 0;
		SoftJointLimitSpring j3_spring = cj.swingLimitSpring;
		j3_spring.spring = 0;
		j3_spring.damper = 0;
		j3.bounciness = 0;
		cj.swing2Limit = j3;
		// The parent is RightUpLeg, whose body is added earlier in the same sequence.
		Transform connectedBodyT = gameObject.transform.FindChild(@"Position/Hips/RightUpLeg");
		if (connectedBodyT == null)
		{
			Debug.LogWarning("parentGameObject for " + child.name + " not found! Maybe initalisation is not yet done.");
			cj.connectedBody = null;
		}
		else
		{
			cj.connectedBody = connectedBodyT.gameObject.GetComponent<Rigidbody>();
		}
		allCharacterJoints.Add(cj);
		return cj;
	}
}
