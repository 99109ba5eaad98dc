/*
 * A pooled message banner. RunDissapearAnimation fires the configured Animator trigger, and
 * DissapearTime tells GameView how long to wait before returning the banner to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageItem : MonoBehaviour
{
    public Animator Animator;
    public Text Text;
    
    [SerializeField] 
    private string dissapearParameterName;
    [SerializeField]
    private float dissapearTime;

    public float DissapearTime => this.dissapearTime;

    public void RunDissapearAnimation()
    {
        this.Animator.SetTrigger(this.dissapearParameterName);
    }
}
