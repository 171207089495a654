/*
 * Flag that ends the receptionist, janitor, masseuse and trainer loops once set true.
 */
namespace AI {
  public class ExitGymEntity : IEntity {
    public bool Exit;
  }
}
