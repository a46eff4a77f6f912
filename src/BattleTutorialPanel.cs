/// <summary>
/// The tutorial overlay of the battle scene (BattleManager.BattleTutorial): the first tutorial
/// battle's controller, whose steps the battle opens with Show(step), reads with CurrentStep and
/// closes with Hide().
/// </summary>
public class BattleTutorialPanel : TutorialBattle1Controller
{
}
