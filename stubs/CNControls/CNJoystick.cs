// Stand-in for CN Controls' joystick (the on-screen stick, a touch device): all its work is in CNAbstractController.
public class CNJoystick : CNAbstractController
{
}
