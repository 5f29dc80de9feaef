/*
 * Base for skill prefabs spawned by SkillController: Awake caches the Animator and Rigidbody2D and
 * then calls AfterAwake, the hook subclasses override for their own setup. SetOwner must run
 * before Execute so subclasses can use owner, and Clear destroys the skill object.
 */
using UnityEngine;
using System;

namespace App.Model.Object.Skills{
  public abstract class AbstractSkill : MonoBehaviour{
		protected Animator animator;
		protected Rigidbody2D body2D;
    protected GameObject owner;
    protected SkillController ownerSkillController;
    /// <summary>
    /// SkillController reads this as the number of contacts a Contact skill needs before it fires.
    /// </summary>
    [SerializeField] public int borderFire = 10;

    public float DamageValue = 10f;
    public float DamageRatio = 0.5f;

    /// <summary>
    /// スピード
    /// </summary>
    public float Speed = 2f;

    void Awake(){
      animator = GetComponent<Animator> ();
      body2D = GetComponent<Rigidbody2D> ();
      AfterAwake();
    }

    void Start(){
    }

    void Update(){
    }

    protected virtual void AfterAwake(){

    }

		/// <summary>
		/// スキルを発動する
		/// </summary>
    public abstract void Execute(Vector3 targetPosition);

    public void SetOwner(GameObject ownerObject){
      owner = ownerObject;
      ownerSkillController = owner.GetComponent<SkillController>();
    }

    /// <summary>
    /// スキル発射を止め、スキルオブジェクトも破棄する
    /// </summary>
    public void Clear(){
      Destroy(gameObject);
    }
	}
}
