/*
 * Moves the boat and fishing line from touch input. Holding the right or left half of the screen
 * moves the boat that way while lowering the rope; with no touch, or while hooked or pull is set,
 * the rope reels up. When a hooked rope reaches the top, CatchFish credits mass, XP, the catch
 * record and achievement progress, spends a worm and has GameManager check for a win, while
 * Failure spends a worm and a hit point. This class only clears hooked and pull and never assigns
 * hookedObject.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	public static PlayerController Instance;
	
	public int hp;
	public GameObject[] hpImages;
	
	/// <summary>
	/// Each Vector2 holds a range: playerBorderPosition is min x and max x of the boat;
	/// ropeBorderPosition.x is the rope's top y and .y its lowest y.
	/// </summary>
	public Vector2 playerBorderPosition;
	public Vector2 ropeBorderPosition;
	private float hookInitPosY;
	
	public float boatBaseSpeed;
	public float ropeBaseSpeed;
	public float boatScaleSpeed;
	public float ropeScaleSpeed;
	public float boatSpeed;
	public float ropeSpeed;
	public float ropeBaseScale;
	public float scaleMultiplier;
	public int defaultWorms;

	public bool hooked;
	public bool pull;

	public GameObject rope;
	public GameObject hook;
	public Boat boat;
	
	public GameObject hookedObject;
	private float touchPos;
	private float hookRopeOffsetX;
	
	private void Awake(){
		
		Instance = this;
		
		// The rope's starting height becomes its top limit, so it rests where the scene places it.
		ropeBorderPosition.x = rope.transform.position.y;
		hookInitPosY =  hook.transform.position.y;
	}
	
	private void Start () {
		
		// Fewer than 3 worms at start sets, rather than adds, the count to defaultWorms.
		if (GameInfo.charConsumables[0] < 3){
			
			GameInfo.charConsumables[0] = defaultWorms;
			GameManager.Instance.UpdateWormsText();
		}
		
		InitializeSpeedAndRopeSpeed();

		hookRopeOffsetX = hook.transform.position.x - rope.transform.position.x;
	}
	
	private void Update () {

		if (hooked) {
			// Throw clamps the rope before moving it, so reeling leaves it just above the top
			// limit for a frame, which these checks detect.
			if(rope.transform.position.y > ropeBorderPosition.x) {
				CatchFish();
				hooked = false;
			}
		}

		if (pull) {
			if (rope.transform.position.y > ropeBorderPosition.x) {
				hook.GetComponent<SpriteRenderer>().color = Color.white;
				pull = false;
			}
		}

		FixPlayerPosition();
		
		// touchPos 0 stands for no touch, so a touch at exactly x = 0 moves nothing.
		if (Input.touchCount == 0) touchPos = 0;
		
		if (Input.touchCount > 0 && !hooked && !pull) {
			
			Touch touch = Input.GetTouch(0);
			
			switch (touch.phase) {
				
				case TouchPhase.Began:
					touchPos = touch.position.x;
					break;
				
				case TouchPhase.Moved:
					touchPos = touch.position.x;
					break;
				
				case TouchPhase.Ended:
					touchPos = Vector2.zero.x;
					break;
			}
		}
		
		// Screen.width/2 is integer division; on a 1080-wide screen a touch at 700 moves right and
		// one at 300 moves left, and both lower the rope.
		if (touchPos > Screen.width/2 && !hooked && !pull) {
			
			Move(1);
			Throw(1);
		}
		
		else if (touchPos != 0 && touchPos < Screen.width/2 && !hooked && !pull) {
			
			Move(-1);
			Throw(1);
		} 
		
		else if (rope.transform.position.y < ropeBorderPosition.x || hooked || pull) {
			// Reeling up runs at twice the lowering speed.
			Throw(-2);
		}	  		
	}
	
	private void Move(int direction) {
		
		var targetPos = transform.position.x + direction * boatSpeed * Time.deltaTime;
		transform.position = new Vector3(targetPos, transform.position.y, transform.position.z);
		
	}
	
	 private void Throw(int direction) {
		
		// Clamping comes before the step, so the rope may end a frame one step outside its range.
		if(rope.transform.position.y < ropeBorderPosition.y) {
			rope.transform.position = new Vector3(rope.transform.position.x, ropeBorderPosition.y, rope.transform.position.z);
		}
		
		if(rope.transform.position.y > ropeBorderPosition.x) {
			 rope.transform.position = new Vector3(rope.transform.position.x, ropeBorderPosition.x, rope.transform.position.z);
		}
		
		var targetPos = rope.transform.position.y - direction * ropeSpeed * Time.deltaTime;
		rope.transform.position = new Vector3(rope.transform.position.x, targetPos, rope.transform.position.z);
		
		// Rope length grows with depth below the top: depth 2, scaleMultiplier 0.5 and
		// ropeBaseScale 1 give a y scale of 2.
		float ropeScaleModifier = Mathf.Abs(-rope.transform.position.y + ropeBorderPosition.x);
		rope.transform.localScale = new Vector3(rope.transform.localScale.x, ropeScaleModifier*scaleMultiplier + ropeBaseScale, rope.transform.localScale.z);
		
		// The hook moves twice the rope's displacement, so a rope 1 unit below its top puts the
		// hook 2 units below its starting y.
		hook.transform.position = new Vector3(rope.transform.position.x + hookRopeOffsetX, hookInitPosY + 2*(rope.transform.position.y - ropeBorderPosition.x), rope.transform.position.z);
	}
	
	public void Failure(){
		GameInfo.charConsumables[0]--;
		GameInfo.Instance.SaveConsumables();
		GameManager.Instance.UpdateWormsText();
		GameManager.Instance.CheckWorms();
		// The hit point is taken after the worm is spent; CheckWinConditions still runs after
		// UpdateHp even when HP reaches 0.
		hp-=1;
		
		UpdateHp();
		GameManager.Instance.CheckWinConditions();
	}
	
	private void FixPlayerPosition() {
		
		if (transform.position.x < playerBorderPosition.x) {
			transform.position = new Vector3(playerBorderPosition.x, transform.position.y, transform.position.z);
		}
		
		if (transform.position.x > playerBorderPosition.y) {
			transform.position = new Vector3(playerBorderPosition.y, transform.position.y, transform.position.z);
		}
	}
	
	public void CatchFish() {
		boat.AddMass(hookedObject.GetComponent<Fish>().mass);
		// The mass times expValue product is truncated to an int by the cast.
		AchievementsManager.AddXP((int) (hookedObject.GetComponent<Fish>().mass * hookedObject.GetComponent<Fish>().expValue));
		GameInfo.Instance.Add(hookedObject.GetComponent<SpriteRenderer>().sprite.name, hookedObject.GetComponent<Fish>().mass, hookedObject.GetComponent<Fish>().value);
		
		// Only objects tagged Fish count, and each such catch adds one to all five achievement
		// ids.
		if (hookedObject.CompareTag("Fish")) {
			AchievementsManager.AddProgress("1", 1);
			AchievementsManager.AddProgress("2", 1);
			AchievementsManager.AddProgress("3", 1);
			AchievementsManager.AddProgress("4", 1);
			AchievementsManager.AddProgress("5", 1);
			Debug.Log("Fish caught");
		}
		
		GameManager.Instance.PlayOneShotCatchSound();
		// Destroy takes effect at the end of the frame; every value from the fish is read before
		// this.
		Destroy(hookedObject);
		GameInfo.charConsumables[0]--;
		GameInfo.Instance.SaveConsumables();
		GameManager.Instance.UpdateWormsText();
		FishSpawner.Instance.currentFishes--;
		GameManager.Instance.CheckWinConditions();
	}
	
	private void UpdateHp(){
		// Icons hide from the last one down, so hpImages needs three entries: HP 2 hides the
		// third, and HP 0 hides all three and ends the level as a loss.
		if (hp < 3){
			hpImages[2].SetActive(false);
			if (hp < 2){
				hpImages[1].SetActive(false);
				if (hp < 1){
					hpImages[0].SetActive(false);
					GameMenu.Instance.OnEnd(false, 0, 0, -1);
					
				}
			}
		}
	}
	
	private void InitializeSpeedAndRopeSpeed(){
		// Speeds rise linearly with the upgrade level: base 2, scale 0.5 and charParam 3 give 3.5.
		boatSpeed = boatBaseSpeed + boatScaleSpeed * GameInfo.charParam;
		ropeSpeed = ropeBaseSpeed + ropeScaleSpeed * GameInfo.charParam;
	}
}
