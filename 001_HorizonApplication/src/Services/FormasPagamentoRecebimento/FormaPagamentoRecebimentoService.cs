namespace Horizon.Application.Services.FormasPagamentoRecebimento;

/// <summary>
/// Registered by the DI configuration; no page calls it (the pages inject
/// IFormaPagamentoRecebimentoRepository), so it holds no members.
/// </summary>
public class FormaPagamentoRecebimentoService
{
}
