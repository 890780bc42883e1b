/*
 * Exercises the contas a receber rules through the same services the pages resolve, each test on
 * its own service provider. ReceberCenario.Preparar adds the holder's ABT and CNC cash accounts
 * and collects the seeded ids, and CriarTituloAsync saves a title through ContasReceberService.
 * The tests then settle installments, record additions and discounts, consume advance credit and
 * split the receipt across payment forms. They check service results, exception messages and
 * cash-account balances, and read each balance through a new DbContext so it reflects what was
 * saved.
 */
using Horizon.Application.DTOs.ContasReceber;
using Horizon.Application.DTOs.FormasPagamentoRecebimento;
using Horizon.Application.Interfaces.Repositories.FormasPagamentoRecebimento;
using Horizon.Application.Services.ContasReceber;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;
using Horizon.Infra.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Horizon.Tests.ContasReceber;

/// <summary>
/// Contas a receber: the rules the screens rest on, through the services the pages call.
/// </summary>
public class ContasReceberRegrasTests
{
    /// <summary>
    /// Every date in these tests derives from this one emission date, so due dates and balances can
    /// be compared exactly.
    /// </summary>
    private static readonly DateTime Emissao = ReceberCenario.Emissao;

    [Fact]
    public async Task Baixa_de_uma_parcela_deixa_a_outra_aberta_a_de_todas_quita_e_a_excluida_repoe_saldo_e_parcela()
    {
        using var services = HorizonTestServices.Criar();
        var baixas = services.GetRequiredService<BaixaTituloReceberService>();
        var dados = ReceberCenario.Preparar(services);
        // Gross 300 with a general discount of 50; CriarTituloAsync also records that 50 as a
        // "Desconto" retention on the discounts plan.
        var titulo = await ReceberCenario.CriarTituloAsync(services, dados, 300m, parcelas: 2, descontoGeral: 50m);

        // Net 250 split in two installments of 125.00, 30 days apart.
        var parcelas = await services.GetRequiredService<ContasReceberService>().ObterParcelasPorTituloAsync(titulo.Id);
        Assert.Equal(new[] { 125m, 125m }, parcelas.Select(p => p.ValorParcela));
        // The first due date is the emission date itself, so the second installment falls on
        // Emissao plus 30 days.
        Assert.Equal(Emissao.AddDays(30), parcelas[1].DataVencimento);

        // Settles only the first installment as a plain receipt into the Caixa account.
        await baixas.EfetuarBaixaAsync(new([parcelas[0].Id], TipoBaixaReceber.Recebimento, Emissao, dados.Caixa, null, ""));
        var abertas = await baixas.BuscarParcelasAbertasAsync(dados.Cliente, null, null, null, null, null);
        Assert.Equal(parcelas[1].Id, Assert.Single(abertas).Id);
        // The Caixa is credited with the settled installment's net 125, and nothing is credited
        // for the open one.
        Assert.Equal(125m, ReceberCenario.Saldo(services, dados.Caixa));
        // The title can still be edited while one installment stays open; after the last baixa the
        // same call returns null.
        Assert.NotNull(await baixas.ObterTituloParaEdicaoAsync(titulo.Id));

        // The same installment cannot be settled twice.
        var dupla = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            baixas.EfetuarBaixaAsync(new([parcelas[0].Id], TipoBaixaReceber.Recebimento, Emissao, dados.Caixa, null, "")));
        Assert.Contains("já foram baixadas", dupla.Message);
        // A title with a paid installment keeps its net value: a changed discount is refused.
        titulo.ValorDescontos = 80m;
        var desconto = await Assert.ThrowsAsync<InvalidOperationException>(() => services.GetRequiredService<ContasReceberService>().SalvarComParcelasAsync(titulo));
        Assert.Contains("Retenções e Descontos", desconto.Message);

        // Settling as Adiantamento still credits the Caixa, and per the next asserts it also
        // debits ABT by the same 125.
        await baixas.EfetuarBaixaAsync(new([parcelas[1].Id], TipoBaixaReceber.Adiantamento, Emissao, dados.Caixa, null, ""));
        Assert.Empty(await baixas.BuscarParcelasAbertasAsync(dados.Cliente, null, null, null, null, null));
        Assert.Null(await baixas.ObterTituloParaEdicaoAsync(titulo.Id));
        // Caixa 125 + 125 = 250, while ABT carries the advance as -125.
        Assert.Equal((250m, -125m), (ReceberCenario.Saldo(services, dados.Caixa), ReceberCenario.Saldo(services, dados.Abt)));

        // Removing each baixa reopens its installment and undoes its moves, the advance included.
        using (var db = services.Fabrica().CreateDbContext())
            foreach (var baixa in db.BaixasTitulosReceber.ToList()) await baixas.ExcluirBaixaAsync(baixa.Id);
        Assert.Equal(2, (await baixas.BuscarParcelasAbertasAsync(dados.Cliente, null, null, null, null, null)).Count);
        // Both balances return to zero, so each deletion reverses the Caixa credit and, for the
        // advance, the ABT debit.
        Assert.Equal((0m, 0m), (ReceberCenario.Saldo(services, dados.Caixa), ReceberCenario.Saldo(services, dados.Abt)));
        // Deleting the advance's baixa also removes the client credit it had created.
        using (var db = services.Fabrica().CreateDbContext()) Assert.Empty(db.ClientesAdiantados);
    }

    [Fact]
    public async Task Acrescimos_e_descontos_mudam_o_liquido_da_parcela_e_o_valor_recebido()
    {
        using var services = HorizonTestServices.Criar();
        var evolucoes = services.GetRequiredService<AcrescimoDescontoReceberService>();
        var dados = ReceberCenario.Preparar(services);
        // A single installment of 100, with no general discount.
        var titulo = await ReceberCenario.CriarTituloAsync(services, dados, 100m);
        var parcela = Assert.Single(await services.GetRequiredService<ContasReceberService>().ObterParcelasPorTituloAsync(titulo.Id));

        await evolucoes.SalvarEvolucaoAsync(new() { ParcelaTituloReceberId = parcela.Id, DataRegistro = Emissao, ValorAcrescimo = 10m, PlanoFinanceiroAcrescimoId = dados.PlanoJuros });
        await evolucoes.SalvarEvolucaoAsync(new() { ParcelaTituloReceberId = parcela.Id, DataRegistro = Emissao.AddDays(1), ValorDesconto = 30m, PlanoFinanceiroDescontoId = dados.PlanoDescontos });
        // ValorLiquidoAtual is the running net after each evolution in date order: 100 + 10 = 110,
        // then 110 - 30 = 80.
        Assert.Equal(new[] { 110m, 80m }, (await evolucoes.ObterEvolucoesPorParcelaAsync(parcela.Id)).Select(e => e.ValorLiquidoAtual));

        // The service's checks, and a discount that would take the net value below zero.
        var semValor = await Assert.ThrowsAsync<InvalidOperationException>(() => evolucoes.SalvarEvolucaoAsync(new() { ParcelaTituloReceberId = parcela.Id }));
        Assert.Equal("Informe um valor de acréscimo ou de desconto.", semValor.Message);
        // A discount value without its financial plan is refused before anything is stored.
        var semPlano = await Assert.ThrowsAsync<InvalidOperationException>(() => evolucoes.SalvarEvolucaoAsync(new() { ParcelaTituloReceberId = parcela.Id, ValorDesconto = 5m }));
        Assert.Equal("Informe o plano financeiro do desconto.", semPlano.Message);
        // A discount of 81 against the current net of 80 would leave -1.
        var negativo = await Assert.ThrowsAsync<InvalidOperationException>(() => evolucoes.SalvarEvolucaoAsync(
            new() { ParcelaTituloReceberId = parcela.Id, DataRegistro = Emissao.AddDays(2), ValorDesconto = 81m, PlanoFinanceiroDescontoId = dados.PlanoDescontos }));
        Assert.Equal("O valor líquido da parcela não pode ficar negativo.", negativo.Message);
        // The refused evolutions were not stored, so only the two valid ones remain.
        Assert.Equal(2, (await evolucoes.ObterEvolucoesPorParcelaAsync(parcela.Id)).Count);

        // Removing the addition leaves only the discount: 70 is what the receipt then credits.
        await evolucoes.ExcluirEvolucaoAsync((await evolucoes.ObterEvolucoesPorParcelaAsync(parcela.Id))[0].Id);
        await services.GetRequiredService<BaixaTituloReceberService>()
            .EfetuarBaixaAsync(new([parcela.Id], TipoBaixaReceber.Recebimento, Emissao, dados.Caixa, null, ""));
        Assert.Equal(70m, ReceberCenario.Saldo(services, dados.Caixa));
        // The baixa keeps both figures: ValorLiquido 70 after the discount and ValorBruto 100, the
        // installment's original value.
        using (var db = services.Fabrica().CreateDbContext())
            Assert.Equal((70m, 100m), (db.BaixasTitulosReceber.Single().ValorLiquido, db.BaixasTitulosReceber.Single().ValorBruto));

        // A settled installment takes no more changes.
        var quitada = await Assert.ThrowsAsync<InvalidOperationException>(() => evolucoes.SalvarEvolucaoAsync(
            new() { ParcelaTituloReceberId = parcela.Id, ValorAcrescimo = 1m, PlanoFinanceiroAcrescimoId = dados.PlanoJuros }));
        Assert.Equal("Parcela quitada não pode receber acréscimos ou descontos.", quitada.Message);
    }

    [Fact]
    public async Task Adiantamento_gera_credito_que_os_abatimentos_consomem_ate_zerar()
    {
        using var services = HorizonTestServices.Criar();
        var adiantados = services.GetRequiredService<ClienteAdiantadoService>();
        var dados = ReceberCenario.Preparar(services);
        var titulo = await ReceberCenario.CriarTituloAsync(services, dados, 100m);
        var parcela = Assert.Single(await services.GetRequiredService<ContasReceberService>().ObterParcelasPorTituloAsync(titulo.Id));
        // Settling the whole 100 as an advance creates a client credit of that amount.
        await services.GetRequiredService<BaixaTituloReceberService>()
            .EfetuarBaixaAsync(new([parcela.Id], TipoBaixaReceber.Adiantamento, Emissao, dados.Caixa, null, ""));

        var credito = Assert.Single(await adiantados.BuscarFiltradoAsync(dados.Cliente, null));
        Assert.Equal(100m, credito.ValorCredito);
        // Builds an abatement against the credit for the given value, dated five days after
        // emission, under document number NF-1.
        ConsumirCreditoAdiantadoCommand Abater(decimal valor) =>
            new(credito.Id, dados.Cliente, dados.Documento, "NF-1", Emissao.AddDays(5), Emissao.AddDays(5), valor, "");

        // Receiving the advance debited ABT by 100; using the credit gives it back.
        Assert.Equal(-100m, ReceberCenario.Saldo(services, dados.Abt));
        // Consuming 30 leaves 70 of credit, and ABT moves from -100 to -70.
        await adiantados.ConsumirCreditoGerandoTituloAsync(Abater(30m));
        Assert.Equal(70m, Assert.Single(await adiantados.BuscarFiltradoAsync(dados.Cliente, null)).ValorCredito);
        Assert.Equal(-70m, ReceberCenario.Saldo(services, dados.Abt));
        // 70.01 exceeds the remaining 70 by one cent and is refused whole.
        var excesso = await Assert.ThrowsAsync<InvalidOperationException>(() => adiantados.ConsumirCreditoGerandoTituloAsync(Abater(70.01m)));
        Assert.Equal("Saldo de crédito insuficiente para este abatimento.", excesso.Message);

        await adiantados.ConsumirCreditoGerandoTituloAsync(Abater(70m));
        // Once the credit reaches zero, BuscarFiltradoAsync no longer lists it.
        Assert.Empty(await adiantados.BuscarFiltradoAsync(dados.Cliente, null));

        // Each abatement is a settled title of its own, coded after the last one, paid from ABT.
        using var db = services.Fabrica().CreateDbContext();
        // Every title except the one from the scenario, in creation order, so the 30 abatement
        // comes before the 70 one.
        var gerados = db.TitulosReceber.Include(t => t.Parcelas).Where(t => t.Id != titulo.Id).OrderBy(t => t.Id).ToList();
        Assert.Equal(new[] { "000002", "000003" }, gerados.Select(t => t.Codigo));
        Assert.All(gerados.SelectMany(t => t.Parcelas), p => Assert.True(p.Quitada));
        // Each abatement is recorded as a baixa of type "Abatimento" carrying the consumed amount.
        Assert.Equal(new[] { 30m, 70m }, db.BaixasTitulosReceber.Where(b => b.TipoBaixa == "Abatimento").OrderBy(b => b.Id).Select(b => b.ValorLiquido));
        // -100 + 30 + 70 = 0: the two abatements return to ABT everything the advance took.
        Assert.Equal(0m, ReceberCenario.Saldo(services, dados.Abt));
    }

    [Fact]
    public async Task Formas_de_recebimento_repartem_o_liquido_atual_da_parcela_e_filtram_a_baixa()
    {
        using var services = HorizonTestServices.Criar();
        var formas = services.GetRequiredService<IFormaPagamentoRecebimentoRepository>();
        var baixas = services.GetRequiredService<BaixaTituloReceberService>();
        var dados = ReceberCenario.Preparar(services);
        var titulo = await ReceberCenario.CriarTituloAsync(services, dados, 100m);
        var parcela = Assert.Single(await services.GetRequiredService<ContasReceberService>().ObterParcelasPorTituloAsync(titulo.Id));
        // An addition of 10 raises the installment's current net from 100 to 110.
        await services.GetRequiredService<AcrescimoDescontoReceberService>().SalvarEvolucaoAsync(
            new() { ParcelaTituloReceberId = parcela.Id, DataRegistro = Emissao, ValorAcrescimo = 10m, PlanoFinanceiroAcrescimoId = dados.PlanoJuros });
        FormaPagamentoRecebimentoRateioCommand Pix(decimal valor) => new() { Tipo = TipoForma.Pix, Valor = valor, ChavePix = "cliente@pix" };
        FormaPagamentoRecebimentoRateioCommand Boleto(decimal valor) => new() { Tipo = TipoForma.Boleto, Valor = valor, NumeroBoleto = "123" };
        // Open installments filtered by payment form, or, with semForma, only those with no split
        // saved.
        Task<List<ParcelaTituloReceber>> Abertas(TipoForma? forma, bool semForma = false) =>
            baixas.BuscarParcelasAbertasAsync(null, null, null, null, null, null, forma, semForma);

        // The split must add up to the net value with the addition (110), not to the original 100.
        var curta = await formas.SalvarRateioRecebimentoAsync(parcela.Id, [Pix(60m), Boleto(40m)]);
        Assert.Equal($"A soma ({100m:C2}) deve ser igual ao valor líquido da parcela ({110m:C2}).", curta.Erro);
        // A PIX key of only whitespace counts as missing.
        Assert.Equal("Informe a chave PIX.", (await formas.SalvarRateioRecebimentoAsync(parcela.Id, [Pix(110m) with { ChavePix = " " }])).Erro);
        // Both refused saves stored nothing, so the installment is still listed as having no
        // payment form.
        Assert.Single(await Abertas(null, semForma: true));

        // 70 + 40 = 110 matches the current net, so the split is accepted.
        Assert.True((await formas.SalvarRateioRecebimentoAsync(parcela.Id, [Pix(70m), Boleto(40m)])).Sucesso);
        // Ordered by the TipoForma enum value, so the 70 PIX share comes before the 40 Boleto
        // share.
        Assert.Equal(new[] { 70m, 40m }, (await formas.ObterRateiosRecebimentoPorParcelaAsync(parcela.Id)).OrderBy(f => f.Tipo).Select(f => f.Valor));
        Assert.Single(await Abertas(TipoForma.Boleto));
        Assert.Empty(await Abertas(TipoForma.Dinheiro));
        Assert.Empty(await Abertas(null, semForma: true));

        // Saving again replaces the whole split.
        Assert.True((await formas.SalvarRateioRecebimentoAsync(parcela.Id, [new() { Tipo = TipoForma.Dinheiro, Valor = 110m }])).Sucesso);
        Assert.Equal(TipoForma.Dinheiro, Assert.Single(await formas.ObterRateiosRecebimentoPorParcelaAsync(parcela.Id)).Tipo);
        // The earlier Boleto share is gone, so the installment no longer matches the Boleto
        // filter.
        Assert.Empty(await Abertas(TipoForma.Boleto));
    }
}

/// <summary>Shared setup of the contas a receber tests: the seeded records they use, and a title saved as the screen saves it.</summary>
public static class ReceberCenario
{
    /// <summary>
    /// Fixed date shared with the report tests, whose expected CSV shows it as 10/03/2025.
    /// </summary>
    public static readonly DateTime Emissao = new(2025, 3, 10);

    /// <summary>
    /// Ids of the records the tests work with: Caixa is the seeded cash account, Abt and Cnc are
    /// the accounts Preparar adds, and the three plans are looked up by code.
    /// </summary>
    public record Dados(int Titular, int Cliente, int Documento, int Caixa, int Abt, int Cnc, int PlanoVenda, int PlanoJuros, int PlanoDescontos, int Centro);

    /// <summary>The seeded records, with the holder's ABT- and CNC- cash accounts, which users create.</summary>
    public static Dados Preparar(IServiceProvider services)
    {
        using var db = services.Fabrica().CreateDbContext();
        // Single assumes the seeded database holds exactly one holder; Clientes and CentroCustos
        // below rely on the same.
        var titular = db.Titularidades.Single().Id;
        var abt = new ContaCaixa { NumeroConta = $"ABT-{titular}", NomeConta = "Abatimentos", TitularidadeId = titular };
        var cnc = new ContaCaixa { NumeroConta = $"CNC-{titular}", NomeConta = "Cancelamentos", TitularidadeId = titular };
        // ABT and CNC accounts are keyed on the holder id, so Preparar adds a second pair if it
        // runs twice on one provider.
        db.ContasCaixas.AddRange(abt, cnc);
        db.SaveChanges();
        // Resolves a seeded financial plan by its code; Single throws if the code is absent or
        // repeated.
        int Plano(string codigo) => db.PlanosFinanceiros.Single(p => p.Codigo == codigo).Id;
        // Must run before NovoCliente, since db.Clientes.Single throws once a second client
        // exists.
        return new(titular, db.Clientes.Single().Id, db.Documentos.First(d => d.Codigo == "REC").Id,
            db.ContasCaixas.Single(c => c.NumeroConta == "0001").Id, abt.Id, cnc.Id,
            Plano("1.1.01"), Plano("1.2.07"), Plano("1.2.05"), db.CentroCustos.Single().Id);
    }

    /// <summary>Adds a client beside the seeded one.</summary>
    public static int NovoCliente(IServiceProvider services, string nome)
    {
        using var db = services.Fabrica().CreateDbContext();
        // The code is fixed at "0002", so this is meant for a single extra client per provider.
        var cliente = new Cliente { Codigo = "0002", Nome = nome, Ativo = true };
        db.Clientes.Add(cliente);
        db.SaveChanges();
        return cliente.Id;
    }

    /// <summary>
    /// Saves a title whose plan and cost-center splits cover the gross value; the installments are
    /// generated from NumeroParcelas.
    /// </summary>
    public static async Task<TituloReceber> CriarTituloAsync(IServiceProvider services, Dados dados, decimal bruto, int parcelas = 1,
        decimal descontoGeral = 0m, int? cliente = null, string numeroDocumento = "NF-100", DateTime? emissao = null)
    {
        var contas = services.GetRequiredService<ContasReceberService>();
        var titulo = new TituloReceber
        {
            Codigo = await contas.GerarProximoCodigoAsync(), ClienteId = cliente ?? dados.Cliente, TitularidadeId = dados.Titular,
            DocumentoId = dados.Documento, NumeroDocumento = numeroDocumento, DataEmissao = emissao ?? Emissao,
            DataPrimeiroVencimento = emissao ?? Emissao, ValorBruto = bruto, ValorDescontos = descontoGeral, NumeroParcelas = parcelas, Observacoes = ""
        };
        // A retention is recorded only when a general discount is given, on the discounts plan and
        // for the same value.
        if (descontoGeral > 0) titulo.Retencoes.Add(new() { Tipo = "Desconto", PlanoFinanceiroId = dados.PlanoDescontos, Valor = descontoGeral });
        // Both splits are 100% of the gross, not the net, which is why the reports show 300 as the
        // original value of a 300 title with a 20 discount.
        titulo.RateiosPlanos.Add(new() { PlanoFinanceiroId = dados.PlanoVenda, Percentual = 100m, Valor = bruto });
        titulo.RateiosCentrosCusto.Add(new() { CentroCustoId = dados.Centro, Percentual = 100m, Valor = bruto });
        // Saving generates the installments that the tests then load with
        // ObterParcelasPorTituloAsync.
        await contas.SalvarComParcelasAsync(titulo);
        return titulo;
    }

    public static decimal Saldo(IServiceProvider services, int contaCaixa)
    {
        using var db = services.Fabrica().CreateDbContext();
        // A new context reads the balance as stored, after the services' own contexts have saved.
        return db.ContasCaixas.Single(c => c.Id == contaCaixa).SaldoAtual;
    }
}
