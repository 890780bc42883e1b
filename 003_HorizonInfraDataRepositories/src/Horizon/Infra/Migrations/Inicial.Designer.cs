using Horizon.Infra.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Horizon.Infra.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20261020212822_Inicial")]
    public partial class Inicial : Migration
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "10.0.15");

            modelBuilder.Entity("Horizon.Domain.Entities.CaixasBanco.LancamentoConciliado", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaBancoId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaCaixaId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CredorClienteNome")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DataConciliacao")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DataMovimentacao")
                        .HasColumnType("TEXT");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<string>("Numero")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("TEXT");

                    b.Property<int>("Origem")
                        .HasColumnType("INTEGER");

                    b.Property<int>("OrigemId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("SaldoAcumuladoNaConciliacao")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ContaBancoId");

                    b.HasIndex("ContaCaixaId");

                    b.ToTable("LancamentosConciliados");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CaixasBanco.MovimentacaoFinanceira", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaBancoId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaCaixaId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataMovimentacao")
                        .HasColumnType("TEXT");

                    b.Property<int>("DocumentoId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("NumeroDocumento")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacao")
                        .HasMaxLength(255)
                        .HasColumnType("TEXT");

                    b.Property<string>("TipoMovimentacao")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<int>("TitularidadeId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorTotal")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ContaBancoId");

                    b.HasIndex("ContaCaixaId");

                    b.HasIndex("DocumentoId");

                    b.HasIndex("TitularidadeId");

                    b.ToTable("MovimentacoesFinanceiras");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CaixasBanco.RateioCentroCustoMovimentacao", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("CentroCustoId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("MovimentacaoFinanceiraId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Percentual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CentroCustoId");

                    b.HasIndex("MovimentacaoFinanceiraId");

                    b.ToTable("RateiosCentrosCustoMovimentacao");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CaixasBanco.RateioPlanoMovimentacao", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("MovimentacaoFinanceiraId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Percentual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<int>("PlanoFinanceiroId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("MovimentacaoFinanceiraId");

                    b.HasIndex("PlanoFinanceiroId");

                    b.ToTable("RateiosPlanosMovimentacao");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CaixasBanco.TransferenciaConta", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("CentroCustoDestinoId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("CentroCustoOrigemId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaBancoDestinoId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaBancoOrigemId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaCaixaDestinoId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaCaixaOrigemId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataTransferencia")
                        .HasColumnType("TEXT");

                    b.Property<int>("DocumentoDestinoId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("DocumentoOrigemId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Observacao")
                        .HasMaxLength(255)
                        .HasColumnType("TEXT");

                    b.Property<int>("PlanoFinanceiroDestinoId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("PlanoFinanceiroOrigemId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TitularidadeDestinoId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TitularidadeOrigemId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CentroCustoDestinoId");

                    b.HasIndex("CentroCustoOrigemId");

                    b.HasIndex("ContaBancoDestinoId");

                    b.HasIndex("ContaBancoOrigemId");

                    b.HasIndex("ContaCaixaDestinoId");

                    b.HasIndex("ContaCaixaOrigemId");

                    b.HasIndex("DocumentoDestinoId");

                    b.HasIndex("DocumentoOrigemId");

                    b.HasIndex("PlanoFinanceiroDestinoId");

                    b.HasIndex("PlanoFinanceiroOrigemId");

                    b.HasIndex("TitularidadeDestinoId");

                    b.HasIndex("TitularidadeOrigemId");

                    b.ToTable("TransferenciasContas");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CartoesCredito.CartaoCredito", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("ApelidoCartao")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<int>("BancoId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("BandeiraCartao")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<int>("ContaCorrenteId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataInicializacao")
                        .HasColumnType("TEXT");

                    b.Property<decimal>("Limite")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<string>("NumeroCartao")
                        .IsRequired()
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacoes")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<decimal>("SaldoAtual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("SaldoInicial")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<int>("TitularidadeId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("BancoId");

                    b.HasIndex("ContaCorrenteId");

                    b.HasIndex("TitularidadeId");

                    b.ToTable("CartoesCredito");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CartoesCredito.LancamentoCartaoCredito", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("CartaoCreditoId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("CentroCustoId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataEmissao")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DataVencimentoFatura")
                        .HasColumnType("TEXT");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<int>("PlanoFinanceiroId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TitularidadeId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("TituloPagarGeradoId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CartaoCreditoId");

                    b.HasIndex("CentroCustoId");

                    b.HasIndex("PlanoFinanceiroId");

                    b.HasIndex("TitularidadeId");

                    b.HasIndex("TituloPagarGeradoId");

                    b.ToTable("LancamentosCartaoCredito");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.AcrescimoDescontoParcelaPagar", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataRegistro")
                        .HasColumnType("TEXT");

                    b.Property<int>("ParcelaTituloPagarId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("PlanoFinanceiroAcrescimoId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("PlanoFinanceiroDescontoId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorAcrescimo")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorDesconto")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorLiquidoAtual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ParcelaTituloPagarId");

                    b.HasIndex("PlanoFinanceiroAcrescimoId");

                    b.HasIndex("PlanoFinanceiroDescontoId");

                    b.ToTable("AcrescimosDescontosParcelasPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.BaixaTituloPagar", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaBancoId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaCaixaId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataBaixa")
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacao")
                        .IsRequired()
                        .HasMaxLength(240)
                        .HasColumnType("TEXT");

                    b.Property<int>("ParcelaTituloPagarId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("TipoBaixa")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorBruto")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorLiquido")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ContaBancoId");

                    b.HasIndex("ContaCaixaId");

                    b.HasIndex("ParcelaTituloPagarId");

                    b.ToTable("BaixasTitulosPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.CredorAdiantado", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("CredorId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataRegistro")
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacao")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("TitularidadeId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorCredito")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CredorId");

                    b.HasIndex("TitularidadeId");

                    b.ToTable("CredoresAdiantados");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.FormaPagamentoParcelaPagar", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("ChavePix")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<string>("CodigoBarras")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("NumeroBoleto")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacao")
                        .IsRequired()
                        .HasMaxLength(240)
                        .HasColumnType("TEXT");

                    b.Property<int>("ParcelaTituloPagarId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Percentual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<int>("Tipo")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ParcelaTituloPagarId");

                    b.ToTable("FormasPagamentoParcelasPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.ParcelaTituloPagar", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataVencimento")
                        .HasColumnType("TEXT");

                    b.Property<int>("NumeroParcela")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Quitada")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TituloPagarId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorAcrescimoIncremental")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorDescontoIncremental")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorLiquidoIncremental")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorParcela")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("TituloPagarId");

                    b.ToTable("ParcelasTitulosPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.RateioCentroCustoPagar", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("CentroCustoId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Percentual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<int>("TituloPagarId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CentroCustoId");

                    b.HasIndex("TituloPagarId");

                    b.ToTable("RateiosCentrosCustoPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.RateioPlanoPagar", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Percentual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<int>("PlanoFinanceiroId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TituloPagarId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("PlanoFinanceiroId");

                    b.HasIndex("TituloPagarId");

                    b.ToTable("RateiosPlanosPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.RetencaoTituloPagar", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("PlanoFinanceiroId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Tipo")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("TituloPagarId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("PlanoFinanceiroId");

                    b.HasIndex("TituloPagarId");

                    b.ToTable("RetencoesTitulosPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.TituloPagar", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<int>("CredorId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataEmissao")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DataPrimeiroVencimento")
                        .HasColumnType("TEXT");

                    b.Property<int>("DocumentoId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("NumeroDocumento")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<int>("NumeroParcelas")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Observacoes")
                        .IsRequired()
                        .HasMaxLength(240)
                        .HasColumnType("TEXT");

                    b.Property<int>("TitularidadeId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorBruto")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorDescontos")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorLiquido")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorRetencoes")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CredorId");

                    b.HasIndex("DocumentoId");

                    b.HasIndex("TitularidadeId");

                    b.ToTable("TitulosPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.AcrescimoDescontoParcelaReceber", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataRegistro")
                        .HasColumnType("TEXT");

                    b.Property<int>("ParcelaTituloReceberId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("PlanoFinanceiroAcrescimoId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("PlanoFinanceiroDescontoId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorAcrescimo")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorDesconto")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorLiquidoAtual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ParcelaTituloReceberId");

                    b.HasIndex("PlanoFinanceiroAcrescimoId");

                    b.HasIndex("PlanoFinanceiroDescontoId");

                    b.ToTable("AcrescimosDescontosParcelasReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.BaixaTituloReceber", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaBancoId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ContaCaixaId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataBaixa")
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacao")
                        .HasMaxLength(240)
                        .HasColumnType("TEXT");

                    b.Property<int>("ParcelaTituloReceberId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("TipoBaixa")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorBruto")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorLiquido")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ContaBancoId");

                    b.HasIndex("ContaCaixaId");

                    b.HasIndex("ParcelaTituloReceberId");

                    b.ToTable("BaixasTitulosReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.ClienteAdiantado", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ClienteId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataRegistro")
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacao")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("TitularidadeId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorCredito")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ClienteId");

                    b.HasIndex("TitularidadeId");

                    b.ToTable("ClientesAdiantados");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.FormaRecebimentoParcelaReceber", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("ChavePix")
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<string>("CodigoBarras")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("NumeroBoleto")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacao")
                        .HasMaxLength(240)
                        .HasColumnType("TEXT");

                    b.Property<int>("ParcelaTituloReceberId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Percentual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<int>("Tipo")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ParcelaTituloReceberId");

                    b.ToTable("FormasRecebimentoParcelasReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.ParcelaTituloReceber", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataVencimento")
                        .HasColumnType("TEXT");

                    b.Property<int>("NumeroParcela")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Quitada")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TituloReceberId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorAcrescimoIncremental")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorDescontoIncremental")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorLiquidoIncremental")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorParcela")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("TituloReceberId");

                    b.ToTable("ParcelasTitulosReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.RateioCentroCustoReceber", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("CentroCustoId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Percentual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<int>("TituloReceberId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CentroCustoId");

                    b.HasIndex("TituloReceberId");

                    b.ToTable("RateiosCentrosCustoReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.RateioPlanoReceber", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Percentual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<int>("PlanoFinanceiroId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TituloReceberId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("PlanoFinanceiroId");

                    b.HasIndex("TituloReceberId");

                    b.ToTable("RateiosPlanosReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.RetencaoTituloReceber", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("PlanoFinanceiroId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Tipo")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("TituloReceberId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("PlanoFinanceiroId");

                    b.HasIndex("TituloReceberId");

                    b.ToTable("RetencoesTitulosReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.TituloReceber", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ClienteId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DataEmissao")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DataPrimeiroVencimento")
                        .HasColumnType("TEXT");

                    b.Property<int>("DocumentoId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("NumeroDocumento")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<int>("NumeroParcelas")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Observacoes")
                        .IsRequired()
                        .HasMaxLength(240)
                        .HasColumnType("TEXT");

                    b.Property<int>("TitularidadeId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorBruto")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorDescontos")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorLiquido")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorRetencoes")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ClienteId");

                    b.HasIndex("DocumentoId");

                    b.HasIndex("TitularidadeId");

                    b.ToTable("TitulosReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.Banco", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(5)
                        .HasColumnType("TEXT");

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Bancos");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.CentroCusto", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("TEXT");

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacoes")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("CentroCustos");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.ChavePixCliente", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Chave")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<int>("ClienteId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Padrao")
                        .HasColumnType("INTEGER");

                    b.Property<string>("TipoChave")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ClienteId");

                    b.ToTable("ChavesPixClientes");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.ChavePixCredor", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Chave")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<int>("CredorId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Padrao")
                        .HasColumnType("INTEGER");

                    b.Property<string>("TipoChave")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CredorId");

                    b.ToTable("ChavesPixCredores");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.Cliente", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Bairro")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("Celular")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<string>("Cep")
                        .HasMaxLength(9)
                        .HasColumnType("TEXT");

                    b.Property<string>("Cidade")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    b.Property<string>("Complemento")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("CpfCnpj")
                        .IsRequired()
                        .HasMaxLength(18)
                        .HasColumnType("TEXT");

                    b.Property<string>("Email")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("Logradouro")
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<string>("NomeFantasia")
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<string>("Numero")
                        .HasMaxLength(10)
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacoes")
                        .HasColumnType("TEXT");

                    b.Property<string>("RgInscricaoEstadual")
                        .HasMaxLength(15)
                        .HasColumnType("TEXT");

                    b.Property<string>("Telefone")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<string>("Tipo")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("TEXT");

                    b.Property<string>("Uf")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Clientes");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.ContaBanco", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Agencia")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("TEXT");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<int>("BancoId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("DataInicializacao")
                        .HasColumnType("TEXT");

                    b.Property<string>("NomeAgencia")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<string>("NumeroConta")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("SaldoAtual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("SaldoInicial")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<int>("TitularidadeId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("BancoId");

                    b.HasIndex("TitularidadeId");

                    b.ToTable("ContasBanco");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.ContaCaixa", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("DataInicializacao")
                        .HasColumnType("TEXT");

                    b.Property<string>("NomeConta")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<string>("NumeroConta")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("SaldoAtual")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("SaldoInicial")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<int>("TitularidadeId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("TitularidadeId");

                    b.ToTable("ContasCaixas");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.Credor", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Bairro")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("Celular")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<string>("Cep")
                        .HasMaxLength(9)
                        .HasColumnType("TEXT");

                    b.Property<string>("Cidade")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    b.Property<string>("Complemento")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("CpfCnpj")
                        .IsRequired()
                        .HasMaxLength(18)
                        .HasColumnType("TEXT");

                    b.Property<string>("Email")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("Logradouro")
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<string>("NomeFantasia")
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.Property<string>("Numero")
                        .HasMaxLength(10)
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacoes")
                        .HasColumnType("TEXT");

                    b.Property<string>("RgInscricaoEstadual")
                        .HasMaxLength(15)
                        .HasColumnType("TEXT");

                    b.Property<string>("Telefone")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<string>("Tipo")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("TEXT");

                    b.Property<string>("Uf")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Credores");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.Documento", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("TEXT");

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasMaxLength(150)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Documentos");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Analitica")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<int>("Nivel")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("PaiId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Tipo")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("PaiId");

                    b.ToTable("PlanosFinanceiros");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.Titularidade", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("CpfCnpj")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Email")
                        .HasColumnType("TEXT");

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Observacoes")
                        .HasColumnType("TEXT");

                    b.Property<string>("Tipo")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Titularidades");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.AssociacaoTarefaParcelaPagar", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ParcelaTituloPagarId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TarefaProjetoId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorAssociado")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ParcelaTituloPagarId");

                    b.HasIndex("TarefaProjetoId");

                    b.ToTable("AssociacoesTarefasPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.AssociacaoTarefaParcelaReceber", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ParcelaTituloReceberId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TarefaProjetoId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorAssociado")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ParcelaTituloReceberId");

                    b.HasIndex("TarefaProjetoId");

                    b.ToTable("AssociacoesTarefasReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.Planejamento", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DataInicio")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DataTermino")
                        .HasColumnType("TEXT");

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasMaxLength(250)
                        .HasColumnType("TEXT");

                    b.Property<int>("ProjetoId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("ProjetoId");

                    b.ToTable("Planejamentos");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.Projeto", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DataInicio")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DataTermino")
                        .HasColumnType("TEXT");

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasMaxLength(250)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorEstimado")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Projetos");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.TarefaPlanejamento", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("DataInicio")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DataTermino")
                        .HasColumnType("TEXT");

                    b.Property<int>("PlanejamentoId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TarefaProjetoId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("PlanejamentoId");

                    b.HasIndex("TarefaProjetoId");

                    b.ToTable("TarefasPlanejamento");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.TarefaProjeto", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(250)
                        .HasColumnType("TEXT");

                    b.Property<string>("Mascara")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<int>("ProjetoId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("Quantidade")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<string>("Tipo")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<int?>("UnidadeMedidaId")
                        .HasColumnType("INTEGER");

                    b.Property<decimal>("ValorTotal")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.Property<decimal>("ValorUnitario")
                        .HasPrecision(18, 2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("ProjetoId");

                    b.HasIndex("UnidadeMedidaId");

                    b.ToTable("TarefasProjeto");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.UnidadeMedida", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Ativo")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("TEXT");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("UnidadesMedida");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CaixasBanco.LancamentoConciliado", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaBanco", "ContaBanco")
                        .WithMany()
                        .HasForeignKey("ContaBancoId");

                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaCaixa", "ContaCaixa")
                        .WithMany()
                        .HasForeignKey("ContaCaixaId");

                    b.Navigation("ContaBanco");

                    b.Navigation("ContaCaixa");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CaixasBanco.MovimentacaoFinanceira", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaBanco", "ContaBanco")
                        .WithMany()
                        .HasForeignKey("ContaBancoId");

                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaCaixa", "ContaCaixa")
                        .WithMany()
                        .HasForeignKey("ContaCaixaId");

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Documento", "Documento")
                        .WithMany()
                        .HasForeignKey("DocumentoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Titularidade", "Titularidade")
                        .WithMany()
                        .HasForeignKey("TitularidadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ContaBanco");

                    b.Navigation("ContaCaixa");

                    b.Navigation("Documento");

                    b.Navigation("Titularidade");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CaixasBanco.RateioCentroCustoMovimentacao", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.CentroCusto", "CentroCusto")
                        .WithMany()
                        .HasForeignKey("CentroCustoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.CaixasBanco.MovimentacaoFinanceira", "MovimentacaoFinanceira")
                        .WithMany("RateiosCentrosCusto")
                        .HasForeignKey("MovimentacaoFinanceiraId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("CentroCusto");

                    b.Navigation("MovimentacaoFinanceira");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CaixasBanco.RateioPlanoMovimentacao", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.CaixasBanco.MovimentacaoFinanceira", "MovimentacaoFinanceira")
                        .WithMany("RateiosPlanos")
                        .HasForeignKey("MovimentacaoFinanceiraId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiro")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("MovimentacaoFinanceira");

                    b.Navigation("PlanoFinanceiro");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CaixasBanco.TransferenciaConta", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.CentroCusto", "CentroCustoDestino")
                        .WithMany()
                        .HasForeignKey("CentroCustoDestinoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.CentroCusto", "CentroCustoOrigem")
                        .WithMany()
                        .HasForeignKey("CentroCustoOrigemId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaBanco", "ContaBancoDestino")
                        .WithMany()
                        .HasForeignKey("ContaBancoDestinoId");

                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaBanco", "ContaBancoOrigem")
                        .WithMany()
                        .HasForeignKey("ContaBancoOrigemId");

                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaCaixa", "ContaCaixaDestino")
                        .WithMany()
                        .HasForeignKey("ContaCaixaDestinoId");

                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaCaixa", "ContaCaixaOrigem")
                        .WithMany()
                        .HasForeignKey("ContaCaixaOrigemId");

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Documento", "DocumentoDestino")
                        .WithMany()
                        .HasForeignKey("DocumentoDestinoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Documento", "DocumentoOrigem")
                        .WithMany()
                        .HasForeignKey("DocumentoOrigemId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiroDestino")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroDestinoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiroOrigem")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroOrigemId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Titularidade", "TitularidadeDestino")
                        .WithMany()
                        .HasForeignKey("TitularidadeDestinoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Titularidade", "TitularidadeOrigem")
                        .WithMany()
                        .HasForeignKey("TitularidadeOrigemId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("CentroCustoDestino");

                    b.Navigation("CentroCustoOrigem");

                    b.Navigation("ContaBancoDestino");

                    b.Navigation("ContaBancoOrigem");

                    b.Navigation("ContaCaixaDestino");

                    b.Navigation("ContaCaixaOrigem");

                    b.Navigation("DocumentoDestino");

                    b.Navigation("DocumentoOrigem");

                    b.Navigation("PlanoFinanceiroDestino");

                    b.Navigation("PlanoFinanceiroOrigem");

                    b.Navigation("TitularidadeDestino");

                    b.Navigation("TitularidadeOrigem");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CartoesCredito.CartaoCredito", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.Banco", "Banco")
                        .WithMany()
                        .HasForeignKey("BancoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaBanco", "ContaBanco")
                        .WithMany()
                        .HasForeignKey("ContaCorrenteId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Titularidade", "Titularidade")
                        .WithMany()
                        .HasForeignKey("TitularidadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Banco");

                    b.Navigation("ContaBanco");

                    b.Navigation("Titularidade");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CartoesCredito.LancamentoCartaoCredito", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.CartoesCredito.CartaoCredito", "CartaoCredito")
                        .WithMany()
                        .HasForeignKey("CartaoCreditoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.CentroCusto", "CentroCusto")
                        .WithMany()
                        .HasForeignKey("CentroCustoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiro")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Titularidade", "Titularidade")
                        .WithMany()
                        .HasForeignKey("TitularidadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.ContasPagar.TituloPagar", "TituloPagarGerado")
                        .WithMany()
                        .HasForeignKey("TituloPagarGeradoId");

                    b.Navigation("CartaoCredito");

                    b.Navigation("CentroCusto");

                    b.Navigation("PlanoFinanceiro");

                    b.Navigation("Titularidade");

                    b.Navigation("TituloPagarGerado");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.AcrescimoDescontoParcelaPagar", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.ContasPagar.ParcelaTituloPagar", "ParcelaTituloPagar")
                        .WithMany("Evolucoes")
                        .HasForeignKey("ParcelaTituloPagarId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiroAcrescimo")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroAcrescimoId");

                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiroDesconto")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroDescontoId");

                    b.Navigation("ParcelaTituloPagar");

                    b.Navigation("PlanoFinanceiroAcrescimo");

                    b.Navigation("PlanoFinanceiroDesconto");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.BaixaTituloPagar", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaBanco", "ContaBanco")
                        .WithMany()
                        .HasForeignKey("ContaBancoId");

                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaCaixa", "ContaCaixa")
                        .WithMany()
                        .HasForeignKey("ContaCaixaId");

                    b.HasOne("Horizon.Domain.Entities.ContasPagar.ParcelaTituloPagar", "Parcela")
                        .WithMany("Baixas")
                        .HasForeignKey("ParcelaTituloPagarId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ContaBanco");

                    b.Navigation("ContaCaixa");

                    b.Navigation("Parcela");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.CredorAdiantado", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.Credor", "Credor")
                        .WithMany()
                        .HasForeignKey("CredorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Titularidade", "Titularidade")
                        .WithMany()
                        .HasForeignKey("TitularidadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Credor");

                    b.Navigation("Titularidade");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.FormaPagamentoParcelaPagar", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.ContasPagar.ParcelaTituloPagar", "ParcelaTituloPagar")
                        .WithMany("FormasPagamento")
                        .HasForeignKey("ParcelaTituloPagarId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ParcelaTituloPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.ParcelaTituloPagar", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.ContasPagar.TituloPagar", "TituloPagar")
                        .WithMany("Parcelas")
                        .HasForeignKey("TituloPagarId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("TituloPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.RateioCentroCustoPagar", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.CentroCusto", "CentroCusto")
                        .WithMany()
                        .HasForeignKey("CentroCustoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.ContasPagar.TituloPagar", "TituloPagar")
                        .WithMany("RateiosCentrosCusto")
                        .HasForeignKey("TituloPagarId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("CentroCusto");

                    b.Navigation("TituloPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.RateioPlanoPagar", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiro")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.ContasPagar.TituloPagar", "TituloPagar")
                        .WithMany("RateiosPlanos")
                        .HasForeignKey("TituloPagarId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("PlanoFinanceiro");

                    b.Navigation("TituloPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.RetencaoTituloPagar", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiro")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.ContasPagar.TituloPagar", "TituloPagar")
                        .WithMany("Retencoes")
                        .HasForeignKey("TituloPagarId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("PlanoFinanceiro");

                    b.Navigation("TituloPagar");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.TituloPagar", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.Credor", "Credor")
                        .WithMany()
                        .HasForeignKey("CredorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Documento", "Documento")
                        .WithMany()
                        .HasForeignKey("DocumentoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Titularidade", "Titularidade")
                        .WithMany()
                        .HasForeignKey("TitularidadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Credor");

                    b.Navigation("Documento");

                    b.Navigation("Titularidade");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.AcrescimoDescontoParcelaReceber", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.ContasReceber.ParcelaTituloReceber", "ParcelaTituloReceber")
                        .WithMany("Evolucoes")
                        .HasForeignKey("ParcelaTituloReceberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiroAcrescimo")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroAcrescimoId");

                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiroDesconto")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroDescontoId");

                    b.Navigation("ParcelaTituloReceber");

                    b.Navigation("PlanoFinanceiroAcrescimo");

                    b.Navigation("PlanoFinanceiroDesconto");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.BaixaTituloReceber", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaBanco", "ContaBanco")
                        .WithMany()
                        .HasForeignKey("ContaBancoId");

                    b.HasOne("Horizon.Domain.Entities.Essenciais.ContaCaixa", "ContaCaixa")
                        .WithMany()
                        .HasForeignKey("ContaCaixaId");

                    b.HasOne("Horizon.Domain.Entities.ContasReceber.ParcelaTituloReceber", "Parcela")
                        .WithMany("Baixas")
                        .HasForeignKey("ParcelaTituloReceberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ContaBanco");

                    b.Navigation("ContaCaixa");

                    b.Navigation("Parcela");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.ClienteAdiantado", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.Cliente", "Cliente")
                        .WithMany()
                        .HasForeignKey("ClienteId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Titularidade", "Titularidade")
                        .WithMany()
                        .HasForeignKey("TitularidadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Cliente");

                    b.Navigation("Titularidade");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.FormaRecebimentoParcelaReceber", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.ContasReceber.ParcelaTituloReceber", "ParcelaTituloReceber")
                        .WithMany("FormasRecebimento")
                        .HasForeignKey("ParcelaTituloReceberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ParcelaTituloReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.ParcelaTituloReceber", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.ContasReceber.TituloReceber", "TituloReceber")
                        .WithMany("Parcelas")
                        .HasForeignKey("TituloReceberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("TituloReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.RateioCentroCustoReceber", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.CentroCusto", "CentroCusto")
                        .WithMany()
                        .HasForeignKey("CentroCustoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.ContasReceber.TituloReceber", "TituloReceber")
                        .WithMany("RateiosCentrosCusto")
                        .HasForeignKey("TituloReceberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("CentroCusto");

                    b.Navigation("TituloReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.RateioPlanoReceber", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiro")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.ContasReceber.TituloReceber", "TituloReceber")
                        .WithMany("RateiosPlanos")
                        .HasForeignKey("TituloReceberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("PlanoFinanceiro");

                    b.Navigation("TituloReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.RetencaoTituloReceber", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "PlanoFinanceiro")
                        .WithMany()
                        .HasForeignKey("PlanoFinanceiroId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.ContasReceber.TituloReceber", "TituloReceber")
                        .WithMany("Retencoes")
                        .HasForeignKey("TituloReceberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("PlanoFinanceiro");

                    b.Navigation("TituloReceber");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.TituloReceber", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.Cliente", "Cliente")
                        .WithMany()
                        .HasForeignKey("ClienteId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Documento", "Documento")
                        .WithMany()
                        .HasForeignKey("DocumentoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Titularidade", "Titularidade")
                        .WithMany()
                        .HasForeignKey("TitularidadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Cliente");

                    b.Navigation("Documento");

                    b.Navigation("Titularidade");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.ChavePixCliente", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.Cliente", "Cliente")
                        .WithMany("ChavesPix")
                        .HasForeignKey("ClienteId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Cliente");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.ChavePixCredor", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.Credor", "Credor")
                        .WithMany("ChavesPix")
                        .HasForeignKey("CredorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Credor");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.ContaBanco", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.Banco", "Banco")
                        .WithMany()
                        .HasForeignKey("BancoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Essenciais.Titularidade", "Titularidade")
                        .WithMany()
                        .HasForeignKey("TitularidadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Banco");

                    b.Navigation("Titularidade");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.ContaCaixa", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.Titularidade", "Titularidade")
                        .WithMany()
                        .HasForeignKey("TitularidadeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Titularidade");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", "Pai")
                        .WithMany("Filhos")
                        .HasForeignKey("PaiId");

                    b.Navigation("Pai");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.AssociacaoTarefaParcelaPagar", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.ContasPagar.ParcelaTituloPagar", "ParcelaTituloPagar")
                        .WithMany()
                        .HasForeignKey("ParcelaTituloPagarId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Projetos.TarefaProjeto", "TarefaProjeto")
                        .WithMany()
                        .HasForeignKey("TarefaProjetoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ParcelaTituloPagar");

                    b.Navigation("TarefaProjeto");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.AssociacaoTarefaParcelaReceber", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.ContasReceber.ParcelaTituloReceber", "ParcelaTituloReceber")
                        .WithMany()
                        .HasForeignKey("ParcelaTituloReceberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Projetos.TarefaProjeto", "TarefaProjeto")
                        .WithMany()
                        .HasForeignKey("TarefaProjetoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ParcelaTituloReceber");

                    b.Navigation("TarefaProjeto");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.Planejamento", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Projetos.Projeto", "Projeto")
                        .WithMany()
                        .HasForeignKey("ProjetoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Projeto");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.TarefaPlanejamento", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Projetos.Planejamento", "Planejamento")
                        .WithMany("Tarefas")
                        .HasForeignKey("PlanejamentoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Projetos.TarefaProjeto", "TarefaProjeto")
                        .WithMany()
                        .HasForeignKey("TarefaProjetoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Planejamento");

                    b.Navigation("TarefaProjeto");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.TarefaProjeto", b =>
                {
                    b.HasOne("Horizon.Domain.Entities.Projetos.Projeto", "Projeto")
                        .WithMany("Tarefas")
                        .HasForeignKey("ProjetoId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Horizon.Domain.Entities.Projetos.UnidadeMedida", "UnidadeMedida")
                        .WithMany()
                        .HasForeignKey("UnidadeMedidaId");

                    b.Navigation("Projeto");

                    b.Navigation("UnidadeMedida");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.CaixasBanco.MovimentacaoFinanceira", b =>
                {
                    b.Navigation("RateiosCentrosCusto");

                    b.Navigation("RateiosPlanos");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.ParcelaTituloPagar", b =>
                {
                    b.Navigation("Baixas");

                    b.Navigation("Evolucoes");

                    b.Navigation("FormasPagamento");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasPagar.TituloPagar", b =>
                {
                    b.Navigation("Parcelas");

                    b.Navigation("RateiosCentrosCusto");

                    b.Navigation("RateiosPlanos");

                    b.Navigation("Retencoes");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.ParcelaTituloReceber", b =>
                {
                    b.Navigation("Baixas");

                    b.Navigation("Evolucoes");

                    b.Navigation("FormasRecebimento");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.ContasReceber.TituloReceber", b =>
                {
                    b.Navigation("Parcelas");

                    b.Navigation("RateiosCentrosCusto");

                    b.Navigation("RateiosPlanos");

                    b.Navigation("Retencoes");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.Cliente", b =>
                {
                    b.Navigation("ChavesPix");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.Credor", b =>
                {
                    b.Navigation("ChavesPix");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Essenciais.PlanoFinanceiro", b =>
                {
                    b.Navigation("Filhos");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.Planejamento", b =>
                {
                    b.Navigation("Tarefas");
                });

            modelBuilder.Entity("Horizon.Domain.Entities.Projetos.Projeto", b =>
                {
                    b.Navigation("Tarefas");
                });
#pragma warning restore 612, 618
        }
    }
}
