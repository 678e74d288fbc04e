/*
 * Marks the kinds of UI element (texts, buttons, containers) so that a style can key positions and
 * parent containers by any of them in one dictionary.
 */
namespace Ui {
  public interface IUiElementType {
  }
}
