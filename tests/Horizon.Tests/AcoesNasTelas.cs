using Bunit;
using Microsoft.AspNetCore.Components;

namespace Horizon.Tests;

/// <summary>
/// How the screen tests raise a user's event. bunit's Click/Change/Submit on an element found a
/// moment earlier fail (UnknownEventHandlerIdException) when a render ran in between on another
/// thread (a list loaded, an async handler finished) and replaced the element's handler; and while
/// the renderer is busy on another thread they only queue the event and return before it ran, so
/// the next step looks for what the event has not yet shown. <see cref="Agir"/> finds the element
/// and raises the event in one step on the renderer's dispatcher, where no render can come in
/// between, and returns once the event's handler has run up to its first await.
/// </summary>
public static class AcoesNasTelas
{
    public static void Agir<T>(this IRenderedComponent<T> tela, Action passo) where T : IComponent =>
        tela.InvokeAsync(passo).GetAwaiter().GetResult();
}
