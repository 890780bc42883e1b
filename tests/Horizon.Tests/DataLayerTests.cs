/*
 * Checks the data layer against a migrated and seeded database that each test builds with
 * HorizonTestServices.Criar. Helpers add the holder's ABT- and CNC- cash accounts and insert a
 * single-instalment payable or receivable title, using the first credor or client, the first
 * holder and the document coded REC. Balances are read through a fresh context, so the test sees
 * what the repositories stored. The tests run the baixa, transfer and reconciliation repositories
 * and check balances, stored settlements and statement items.
 */
using Horizon.Application.DTOs.CaixasBanco;
using Horizon.Domain.Entities.CaixasBanco;
using Horizon.Domain.Entities.ContasPagar;
using Horizon.Domain.Entities.ContasReceber;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;
using Horizon.Infra.Data;
using Horizon.Infra.Data.Repositories.CaixasBanco;
using Horizon.Infra.Data.Repositories.ContasPagar;
using Horizon.Infra.Data.Repositories.ContasReceber;
using Microsoft.EntityFrameworkCore;

namespace Horizon.Tests;

public class DataLayerTests
{
    [Fact]
    public void Banco_novo_migrado_e_semeado_tem_os_dados_iniciais_e_semear_de_novo_nao_acrescenta_nada()
    {
        using var services = HorizonTestServices.Criar();
        using var db = services.Fabrica().CreateDbContext();

        // HasPendingModelChanges is false only when the model has no changes missing from the
        // migrations.
        Assert.Empty(db.Database.GetPendingMigrations());
        Assert.False(db.Database.HasPendingModelChanges());

        var titular = Assert.Single(db.Titularidades);
        Assert.Equal("0001", titular.Codigo);
        // The seeded holder owns exactly the cash accounts 0001 and 0002.
        Assert.Equal(new[] { "0001", "0002" }, db.ContasCaixas.Where(c => c.TitularidadeId == titular.Id).Select(c => c.NumeroConta).OrderBy(n => n).ToArray());
        Assert.Contains(db.PlanosFinanceiros, p => p.Codigo == "1.1.01" && p.Pai!.Codigo == "1.1");
        Assert.Contains(db.Bancos, b => b.Codigo == "001");
        Assert.Contains(db.UnidadesMedida, u => u.Codigo == "kg");
        Assert.Single(db.Clientes);
        Assert.Single(db.Credores);
        Assert.Single(db.CentroCustos);

        // Counts nine seeded tables, so a second seeding that duplicated any of them would change
        // the array.
        int[] Contagens() => [db.Titularidades.Count(), db.Clientes.Count(), db.Credores.Count(), db.Documentos.Count(),
            db.PlanosFinanceiros.Count(), db.CentroCustos.Count(), db.Bancos.Count(), db.UnidadesMedida.Count(), db.ContasCaixas.Count()];
        var antes = Contagens();

        // Both forms the starts use: 004 calls DbSeeder's methods, 005 calls them on the context.
        HorizonTestServices.Semear(db);
        // Seeding again through the context's own methods must also find the data already present.
        db.PopularDadosIniciaisTitulares();
        db.PopularDadosIniciaisPlanosFinanceiros();
        db.PopularDadosIniciaisContaCaixa();

        Assert.Equal(antes, Contagens());
    }

    /// <summary>The seeded holder with its "ABT-" and "CNC-" cash accounts, which users create.</summary>
    private static (Titularidade Titular, ContaCaixa Caixa, ContaCaixa Abt, ContaCaixa Cnc) Contas(AppDbContext db)
    {
        // The account numbers are built from the holder's id, giving ABT-{id} and CNC-{id}.
        var titular = db.Titularidades.Single(t => t.Codigo == "0001");
        var abt = new ContaCaixa { NumeroConta = $"ABT-{titular.Id}", NomeConta = "Conta Abatimento", TitularidadeId = titular.Id };
        var cnc = new ContaCaixa { NumeroConta = $"CNC-{titular.Id}", NomeConta = "Conta Cancelamento", TitularidadeId = titular.Id };
        db.ContasCaixas.AddRange(abt, cnc);
        db.SaveChanges();
        // Account 0001 is the account that the baixas in these tests choose.
        return (titular, db.ContasCaixas.Single(c => c.NumeroConta == "0001"), abt, cnc);
    }

    private static ParcelaTituloPagar ParcelaPagar(AppDbContext db, string codigo, decimal valor)
    {
        // Gross and net are equal because the title has no discounts or retentions.
        var titulo = new TituloPagar
        {
            Codigo = codigo, CredorId = db.Credores.First().Id, TitularidadeId = db.Titularidades.First().Id,
            DocumentoId = db.Documentos.First(d => d.Codigo == "REC").Id, ValorBruto = valor, ValorLiquido = valor, Observacoes = ""
        };
        var parcela = new ParcelaTituloPagar { NumeroParcela = 1, ValorParcela = valor, DataVencimento = DateTime.Today };
        // The instalment is added through the title, so one SaveChanges inserts both and fills in
        // the instalment's Id.
        titulo.Parcelas.Add(parcela);
        db.TitulosPagar.Add(titulo);
        db.SaveChanges();
        return parcela;
    }

    private static ParcelaTituloReceber ParcelaReceber(AppDbContext db, string codigo, decimal valor)
    {
        var titulo = new TituloReceber
        {
            Codigo = codigo, ClienteId = db.Clientes.First().Id, TitularidadeId = db.Titularidades.First().Id,
            DocumentoId = db.Documentos.First(d => d.Codigo == "REC").Id, ValorBruto = valor, ValorLiquido = valor, Observacoes = ""
        };
        var parcela = new ParcelaTituloReceber { NumeroParcela = 1, ValorParcela = valor, DataVencimento = DateTime.Today };
        titulo.Parcelas.Add(parcela);
        db.TitulosReceber.Add(titulo);
        db.SaveChanges();
        return parcela;
    }

    private static decimal Saldo(IServiceProvider services, int contaCaixaId)
    {
        // A new context reads the balance stored by the repository, not an entity already tracked
        // by the test's context.
        using var db = services.Fabrica().CreateDbContext();
        return db.ContasCaixas.Single(c => c.Id == contaCaixaId).SaldoAtual;
    }

    [Fact]
    public async Task Baixa_a_pagar_de_cada_tipo_move_a_conta_escolhida_a_ABT_ou_a_CNC_do_titular()
    {
        using var services = HorizonTestServices.Criar();
        using var db = services.Fabrica().CreateDbContext();
        var (_, caixa, abt, cnc) = Contas(db);
        var repositorio = new BaixaTituloPagarRepository(services.Fabrica());

        // Pagamento of 100 from the cash account takes it to -100 and leaves ABT and CNC
        // untouched.
        var pagamento = ParcelaPagar(db, "P1", 100m);
        await repositorio.EfetuarBaixaAsync([pagamento.Id], TipoBaixaPagar.Pagamento, DateTime.Today, caixa.Id, null, "");
        Assert.Equal((-100m, 0m, 0m), (Saldo(services, caixa.Id), Saldo(services, abt.Id), Saldo(services, cnc.Id)));

        var adiantamento = ParcelaPagar(db, "P2", 40m);
        // Adiantamento of 40 takes another 40 from the cash account (-140), adds 40 to ABT, and
        // records a credor credit of 40.
        await repositorio.EfetuarBaixaAsync([adiantamento.Id], TipoBaixaPagar.Adiantamento, DateTime.Today, caixa.Id, null, "");
        Assert.Equal((-140m, 40m, 0m), (Saldo(services, caixa.Id), Saldo(services, abt.Id), Saldo(services, cnc.Id)));
        Assert.Equal(40m, Assert.Single(services.Fabrica().CreateDbContext().CredoresAdiantados).ValorCredito);

        var cancelamento = ParcelaPagar(db, "P3", 25m);
        // Cancelamento gets no account: the 25 leaves the holder's CNC and the cash account stays
        // at -140.
        await repositorio.EfetuarBaixaAsync([cancelamento.Id], TipoBaixaPagar.Cancelamento, DateTime.Today, null, null, "");
        Assert.Equal((-140m, 40m, -25m), (Saldo(services, caixa.Id), Saldo(services, abt.Id), Saldo(services, cnc.Id)));
        using var leitura = services.Fabrica().CreateDbContext();
        Assert.Equal(cnc.Id, leitura.BaixasTitulosPagar.Single(b => b.ParcelaTituloPagarId == cancelamento.Id).ContaCaixaId);
        // TipoBaixa is stored as text; sorting it shows one settlement of each type.
        Assert.Equal(new[] { "Adiantamento", "Cancelamento", "Pagamento" }, leitura.BaixasTitulosPagar.Select(b => b.TipoBaixa).OrderBy(t => t).ToArray());
    }

    [Fact]
    public async Task Baixa_a_receber_de_cada_tipo_move_a_conta_escolhida_a_ABT_ou_a_CNC_do_titular()
    {
        using var services = HorizonTestServices.Criar();
        using var db = services.Fabrica().CreateDbContext();
        var (_, caixa, abt, cnc) = Contas(db);
        var repositorio = new BaixaTituloReceberRepository(services.Fabrica());

        var recebimento = ParcelaReceber(db, "R1", 100m);
        // Recebimento of 100 into the cash account takes it to 100.
        await repositorio.EfetuarBaixaAsync([recebimento.Id], TipoBaixaReceber.Recebimento, DateTime.Today, caixa.Id, null, "");
        Assert.Equal((100m, 0m, 0m), (Saldo(services, caixa.Id), Saldo(services, abt.Id), Saldo(services, cnc.Id)));

        var adiantamento = ParcelaReceber(db, "R2", 40m);
        // Adiantamento of 40 adds to the cash account (140), takes 40 from ABT, and records a
        // client credit of 40.
        await repositorio.EfetuarBaixaAsync([adiantamento.Id], TipoBaixaReceber.Adiantamento, DateTime.Today, caixa.Id, null, "");
        Assert.Equal((140m, -40m, 0m), (Saldo(services, caixa.Id), Saldo(services, abt.Id), Saldo(services, cnc.Id)));
        Assert.Equal(40m, Assert.Single(services.Fabrica().CreateDbContext().ClientesAdiantados).ValorCredito);

        var cancelamento = ParcelaReceber(db, "R3", 25m);
        // With no account given, the cancellation takes 25 out of CNC, and the settlement is
        // stored against CNC.
        await repositorio.EfetuarBaixaAsync([cancelamento.Id], TipoBaixaReceber.Cancelamento, DateTime.Today, null, null, "");
        Assert.Equal((140m, -40m, -25m), (Saldo(services, caixa.Id), Saldo(services, abt.Id), Saldo(services, cnc.Id)));
        using var leitura = services.Fabrica().CreateDbContext();
        Assert.Equal(cnc.Id, leitura.BaixasTitulosReceber.Single(b => b.ParcelaTituloReceberId == cancelamento.Id).ContaCaixaId);
    }

    [Fact]
    public async Task Conciliacao_encontra_a_origem_de_uma_baixa_e_de_uma_transferencia()
    {
        // One day for the whole test, so that it holds across midnight.
        var hoje = DateTime.Today;
        using var services = HorizonTestServices.Criar();
        using var db = services.Fabrica().CreateDbContext();
        var (titular, caixa, _, _) = Contas(db);
        // Plan 2.2.03 is used for both the payable's rateio and both sides of the transfer.
        var plano = db.PlanosFinanceiros.Single(p => p.Codigo == "2.2.03");
        var parcela = ParcelaPagar(db, "P1", 100m);
        // A rateio of 100 percent on one plan gives the settlement's detail a single plan line.
        db.RateiosPlanosPagar.Add(new RateioPlanoPagar { TituloPagarId = parcela.TituloPagarId, PlanoFinanceiroId = plano.Id, Percentual = 100m, Valor = 100m });
        db.SaveChanges();
        var baixas = new BaixaTituloPagarRepository(services.Fabrica());
        await baixas.EfetuarBaixaAsync([parcela.Id], TipoBaixaPagar.Pagamento, hoje, caixa.Id, null, "");

        var documento = db.Documentos.First().Id;
        var centro = db.CentroCustos.First().Id;
        // Moves 50 out of the cash account into account 0002 of the same holder.
        var transferencia = new TransferenciaConta
        {
            DataTransferencia = hoje, Valor = 50m, TitularidadeOrigemId = titular.Id, DocumentoOrigemId = documento, PlanoFinanceiroOrigemId = plano.Id, CentroCustoOrigemId = centro, ContaCaixaOrigemId = caixa.Id,
            TitularidadeDestinoId = titular.Id, DocumentoDestinoId = documento, PlanoFinanceiroDestinoId = plano.Id, CentroCustoDestinoId = centro,
            ContaCaixaDestinoId = db.ContasCaixas.Single(c => c.NumeroConta == "0002").Id
        };
        await new TransferenciaContaRepository(services.Fabrica()).SalvarAsync(transferencia);

        var conciliacao = new ConciliacaoRepository(services.Fabrica());
        // The window runs from today to the next day, so both of today's movements fall inside it.
        var filtro = new FiltroConciliacao { ContaCaixaId = caixa.Id, DataInicio = hoje, DataFim = hoje.AddDays(1) };
        var itens = (await conciliacao.ObterExtratoAsync(filtro)).Itens;
        // The cash statement has exactly one item from each origin; both are outflows, -100 and
        // -50, and the transfer item points to its own id.
        var daBaixa = Assert.Single(itens, i => i.OrigemTipo == OrigemLancamento.BaixaTituloPagar);
        var daTransferencia = Assert.Single(itens, i => i.OrigemTipo == OrigemLancamento.TransferenciaConta);
        Assert.Equal((-100m, -50m, transferencia.Id), (daBaixa.Valor, daTransferencia.Valor, daTransferencia.OrigemId));

        // The settlement's detail shows the plan by its CodigoDescricao, and the transfer's detail
        // prefixes its origin side with "Origem: ".
        Assert.Equal(plano.CodigoDescricao, Assert.Single((await conciliacao.ObterRateioDetalheAsync(daBaixa.OrigemTipo, daBaixa.OrigemId)).Planos).Descricao);
        Assert.Contains((await conciliacao.ObterRateioDetalheAsync(daTransferencia.OrigemTipo, daTransferencia.OrigemId)).Planos,
            p => p.Descricao == $"Origem: {plano.CodigoDescricao}");

        // Reconciles every item, then reads the statement again to see each one marked as
        // reconciled.
        await conciliacao.ConciliarAsync(itens, hoje, filtro);
        Assert.All((await conciliacao.ObterExtratoAsync(filtro)).Itens, i => Assert.True(i.Conciliado));
        // The payable's own check reads the stored origin by its number.
        await Assert.ThrowsAsync<InvalidOperationException>(() => baixas.ExcluirBaixaAsync(daBaixa.OrigemId));
    }
}
