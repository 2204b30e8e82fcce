using UnityEngine;

public class DialoguePage_Idle : StateMachineBehaviour
{
  // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
  public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
  {
    // Entering the idle state moves the dialogue on one line, but only when the current page is a
    // DialoguePage; otherwise nothing happens.
    DialoguePage page = Core.Instance.PageSet.CurrentPage as DialoguePage;
    // A closed panel that returns to idle triggers this again, which is how the dialogue moves
    // forward.
    if ( page != null )
    {
      page.NextLine();
    }
  }

  // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
  public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
  {

  }

  // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
  public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
  {

  }
}
