/*
 * Parameterless delegate signature used to signal a change to the model.
 */
namespace Propertizer.Domain
{
    public delegate void ModelChangedHandler();
}
