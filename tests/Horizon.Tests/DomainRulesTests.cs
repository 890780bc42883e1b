/*
 * Checks TransferenciaConta.Validar: a complete transfer passes, while two origin accounts, no
 * destination account or a zero value throws ArgumentException.
 */
using Horizon.Domain.Entities.CaixasBanco;

namespace Horizon.Tests;

public class DomainRulesTests
{
    /// <summary>
    /// A valid base: cash account on the origin side, bank account 2 on the destination, value 100.
    /// Each case breaks one field of a fresh copy.
    /// </summary>
    private static TransferenciaConta Transferencia() => new()
    {
        Valor = 100m,
        TitularidadeOrigemId = 1, DocumentoOrigemId = 1, PlanoFinanceiroOrigemId = 1, CentroCustoOrigemId = 1, ContaCaixaOrigemId = 1,
        TitularidadeDestinoId = 1, DocumentoDestinoId = 1, PlanoFinanceiroDestinoId = 1, CentroCustoDestinoId = 1, ContaBancoDestinoId = 2
    };

    [Fact]
    public void Transferencia_exige_uma_so_conta_de_cada_lado_e_valor_positivo()
    {
        Transferencia().Validar();

        var ambas = Transferencia();
        ambas.ContaBancoOrigemId = 3;
        Assert.Contains("origem", Assert.Throws<ArgumentException>(ambas.Validar).Message);

        var nenhuma = Transferencia();
        nenhuma.ContaBancoDestinoId = null;
        Assert.Contains("destino", Assert.Throws<ArgumentException>(nenhuma.Validar).Message);

        var zero = Transferencia();
        zero.Valor = 0;
        Assert.Throws<ArgumentException>(zero.Validar);
    }
}
