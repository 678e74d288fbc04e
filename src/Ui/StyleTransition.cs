/*
 * The base of the ways a UI window comes in and goes out.
 */
namespace Ui {
  public abstract class StyleTransition {
  }
}
