using UnityEngine;

public class TestScaler : MonoBehaviour
{
	public AnimationCurve curve;

	public float speed = 1f;
	private Vector2 offset = new Vector2(0f, 500f);

	private UnityEngine.Vector2 startPos;
	
	private void Start()
	{
		//start position is the anchored position of the object.
		startPos = base.gameObject.GetComponent<RectTransform>().anchoredPosition;
	}

	/// <summary>
	/// PingPong runs from 0 up to speed and back. With speed 2, the curve is sampled over 0–2 and
	/// the object rises up to 1000 units.
	/// </summary>
	private void Update()
	{
		//set the scale of the object from the curve, sampled back and forth over time.
		base.gameObject.GetComponent<RectTransform>().localScale = Vector3.one * this.curve.Evaluate(Mathf.PingPong(Time.time, this.speed));
		//move the object back and forth from its start position along the offset.
		base.gameObject.GetComponent<RectTransform>().anchoredPosition = this.startPos + this.offset * Mathf.PingPong(Time.time, this.speed);
	}
}
