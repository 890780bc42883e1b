/*
 * Defines the relational schema for SQLite through Entity Framework Core's MigrationBuilder: Up
 * creates forty-three tables and then one non-unique index per foreign key column, and Down drops
 * the same tables. Up creates each table only after every table its foreign keys point at, and
 * Down drops each table only after every table that points at it, so the two methods walk one
 * dependency graph in opposite directions. Every foreign key on a non-null column cascades
 * deletes. Every key on a nullable column takes no action, so while SQLite foreign key enforcement
 * is on, deleting a parent row still referenced through such a key is refused.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Horizon.Infra.Migrations
{
    /// <inheritdoc />
    public partial class Inicial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Bancos references no other table, so it can exist before anything else. Its Id, like
            // the Id of every table here, is an INTEGER primary key with the Sqlite:Autoincrement
            // annotation, which makes SQLite emit AUTOINCREMENT. New ids then always exceed the
            // largest id ever used, so an id freed by a delete is never handed out again. The
            // maxLength values only describe the model: SQLite stores TEXT of any length, so the
            // database does not reject a six-character Codigo.
            migrationBuilder.CreateTable(
                name: "Bancos",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", maxLength: 5, nullable: false),
                    Nome = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // No unique constraint or unique index covers Codigo here or anywhere else in
                    // this schema, so the database accepts two Bancos rows with the same Codigo;
                    // only Id is unique. Deleting a Bancos row cascades to its ContasBanco and
                    // CartoesCredito rows, and from the cards on to LancamentosCartaoCredito.
                    table.PrimaryKey("PK_Bancos", x => x.Id);
                });

            // CentroCustos is referenced by RateiosCentrosCustoPagar, RateiosCentrosCustoReceber,
            // RateiosCentrosCustoMovimentacao, LancamentosCartaoCredito and, through two keys,
            // TransferenciasContas, all through required keys with cascade delete. Removing one
            // CentroCustos row therefore removes every rateio, card entry and transfer that names
            // it instead of being refused. Observacoes has no maxLength, so even the model sets no
            // bound on its length.
            migrationBuilder.CreateTable(
                name: "CentroCustos",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", maxLength: 3, nullable: false),
                    Nome = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    Observacoes = table.Column<string>(type: "TEXT", nullable: true),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CentroCustos", x => x.Id);
                });

            // Clientes requires Codigo, Tipo, Nome and CpfCnpj, while every contact and address
            // column is nullable, so a row can exist with only those four strings plus Ativo. Tipo
            // is declared with maxLength 1, but SQLite does not enforce length, so a longer value
            // would still be stored. Ativo is a bool kept in an INTEGER column, which EF Core
            // writes as 0 or 1.
            migrationBuilder.CreateTable(
                name: "Clientes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", maxLength: 4, nullable: false),
                    Tipo = table.Column<string>(type: "TEXT", maxLength: 1, nullable: false),
                    Nome = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    RgInscricaoEstadual = table.Column<string>(type: "TEXT", maxLength: 15, nullable: true),
                    CpfCnpj = table.Column<string>(type: "TEXT", maxLength: 18, nullable: false),
                    NomeFantasia = table.Column<string>(type: "TEXT", maxLength: 150, nullable: true),
                    Email = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    Telefone = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    Celular = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    Cep = table.Column<string>(type: "TEXT", maxLength: 9, nullable: true),
                    Logradouro = table.Column<string>(type: "TEXT", maxLength: 150, nullable: true),
                    Numero = table.Column<string>(type: "TEXT", maxLength: 10, nullable: true),
                    Complemento = table.Column<string>(type: "TEXT", maxLength: 80, nullable: true),
                    Bairro = table.Column<string>(type: "TEXT", maxLength: 80, nullable: true),
                    Cidade = table.Column<string>(type: "TEXT", maxLength: 80, nullable: true),
                    Uf = table.Column<string>(type: "TEXT", maxLength: 2, nullable: true),
                    Observacoes = table.Column<string>(type: "TEXT", nullable: true),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // Three tables hang off Clientes with cascading keys: ChavesPixClientes,
                    // ClientesAdiantados and TitulosReceber. Deleting one client therefore also
                    // deletes its TitulosReceber rows and, through them, ParcelasTitulosReceber,
                    // the rateio and retencao rows, and under each parcel its Baixas,
                    // FormasRecebimento, AcrescimosDescontos and AssociacoesTarefas rows. Setting
                    // Ativo to false, by contrast, changes no other row.
                    table.PrimaryKey("PK_Clientes", x => x.Id);
                });

            // Credores has the same columns as Clientes, with the same lengths and nullability, in
            // a different column order. EF Core maps columns by name, so the order has no effect
            // on queries. A change to one table's column definitions is not mirrored in the other.
            migrationBuilder.CreateTable(
                name: "Credores",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", maxLength: 4, nullable: false),
                    Tipo = table.Column<string>(type: "TEXT", maxLength: 1, nullable: false),
                    Nome = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    CpfCnpj = table.Column<string>(type: "TEXT", maxLength: 18, nullable: false),
                    RgInscricaoEstadual = table.Column<string>(type: "TEXT", maxLength: 15, nullable: true),
                    Email = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    Telefone = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    Celular = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    Cep = table.Column<string>(type: "TEXT", maxLength: 9, nullable: true),
                    Logradouro = table.Column<string>(type: "TEXT", maxLength: 150, nullable: true),
                    Numero = table.Column<string>(type: "TEXT", maxLength: 10, nullable: true),
                    Complemento = table.Column<string>(type: "TEXT", maxLength: 80, nullable: true),
                    Bairro = table.Column<string>(type: "TEXT", maxLength: 80, nullable: true),
                    Cidade = table.Column<string>(type: "TEXT", maxLength: 80, nullable: true),
                    Uf = table.Column<string>(type: "TEXT", maxLength: 2, nullable: true),
                    Observacoes = table.Column<string>(type: "TEXT", nullable: true),
                    NomeFantasia = table.Column<string>(type: "TEXT", maxLength: 150, nullable: true),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // Credores is the cascading parent of ChavesPixCredores, CredoresAdiantados
                    // and TitulosPagar. A delete here reaches down to ParcelasTitulosPagar and
                    // their children. It is refused if any TitulosPagar row it removes is still
                    // named by a LancamentosCartaoCredito row through TituloPagarGeradoId, because
                    // that key takes no action and no cascade from Credores reaches
                    // LancamentosCartaoCredito.
                    table.PrimaryKey("PK_Credores", x => x.Id);
                });

            // Documentos rows are required parents of TitulosPagar, TitulosReceber,
            // MovimentacoesFinanceiras and both document keys of TransferenciasContas, and all of
            // these keys cascade. Deleting a single Documentos row therefore deletes every title,
            // movement and transfer that uses it, together with their parcels, rateios and the
            // other rows cascading from those.
            migrationBuilder.CreateTable(
                name: "Documentos",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", maxLength: 3, nullable: false),
                    Nome = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Documentos", x => x.Id);
                });

            // PlanosFinanceiros forms a tree through the nullable PaiId, which points back at this
            // same table; a row whose PaiId is null has no parent. Nivel and Analitica are plain
            // stored columns. The database neither computes Nivel from a row's depth in the tree
            // nor checks that a row with Analitica set has no children, so both hold whatever the
            // writer stored.
            migrationBuilder.CreateTable(
                name: "PlanosFinanceiros",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    Descricao = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    Nivel = table.Column<int>(type: "INTEGER", nullable: false),
                    Tipo = table.Column<string>(type: "TEXT", maxLength: 1, nullable: false),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false),
                    Analitica = table.Column<bool>(type: "INTEGER", nullable: false),
                    PaiId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PlanosFinanceiros", x => x.Id);
                    // This self-reference has no onDelete, so it takes no action. Take rows 1 and
                    // 2, where row 2 has PaiId 1: while enforcement is on, deleting row 1 first is
                    // refused, and row 2 has to be deleted or given another PaiId first. Nothing
                    // here stops a cycle, such as two rows naming each other as PaiId.
                    table.ForeignKey(
                        name: "FK_PlanosFinanceiros_PlanosFinanceiros_PaiId",
                        column: x => x.PaiId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id");
                });

            // Projetos keeps ValorEstimado as a decimal in a TEXT column, as every decimal column
            // here does, so the exact decimal digits survive instead of becoming floating point
            // REAL values. Precision 18 and scale 2 describe values such as 1234567.89, with up to
            // sixteen digits before the point, but SQLite checks neither. DataInicio and
            // DataTermino are DateTime values stored as text, which sort correctly in SQL only
            // while every value uses the same format, and no check keeps DataTermino on or after
            // DataInicio.
            migrationBuilder.CreateTable(
                name: "Projetos",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", maxLength: 3, nullable: false),
                    Nome = table.Column<string>(type: "TEXT", maxLength: 250, nullable: false),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false),
                    DataInicio = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DataTermino = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ValorEstimado = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    // Projetos is the cascading parent of Planejamentos and TarefasProjeto, and
                    // both of those cascade into TarefasPlanejamento. Deleting a project therefore
                    // reaches TarefasPlanejamento along two paths; SQLite accepts that and removes
                    // each row once. The same delete also removes AssociacoesTarefasPagar and
                    // AssociacoesTarefasReceber rows through TarefasProjeto.
                    table.PrimaryKey("PK_Projetos", x => x.Id);
                });

            // Unlike every table created before it, Titularidades declares no maxLength on any
            // string column, so the model as well as the database leaves Codigo, Nome, CpfCnpj and
            // Tipo unbounded. It is the required, cascading parent of ten tables:
            // ClientesAdiantados, CredoresAdiantados, ContasBanco, ContasCaixas, CartoesCredito,
            // TitulosPagar, TitulosReceber, MovimentacoesFinanceiras, LancamentosCartaoCredito
            // and, through two keys, TransferenciasContas.
            migrationBuilder.CreateTable(
                name: "Titularidades",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", nullable: false),
                    Nome = table.Column<string>(type: "TEXT", nullable: false),
                    CpfCnpj = table.Column<string>(type: "TEXT", nullable: false),
                    Tipo = table.Column<string>(type: "TEXT", nullable: false),
                    Email = table.Column<string>(type: "TEXT", nullable: true),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false),
                    Observacoes = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Deleting one Titularidades row therefore removes its accounts, cards,
                    // titles, movements and transfers with all of their children in one statement.
                    // The delete can still be refused. One case is a ContasBanco row it removes
                    // that a LancamentosConciliados row still references, because no cascade ever
                    // removes LancamentosConciliados rows.
                    table.PrimaryKey("PK_Titularidades", x => x.Id);
                });

            // UnidadesMedida is referenced only by the optional TarefasProjeto.UnidadeMedidaId,
            // whose key takes no action. A unit still named by any task cannot be deleted until
            // those tasks clear or change their unit, while deleting a unit that no task names
            // succeeds.
            migrationBuilder.CreateTable(
                name: "UnidadesMedida",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", maxLength: 10, nullable: false),
                    Descricao = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_UnidadesMedida", x => x.Id);
                });

            // ChavesPixClientes has no uniqueness on ClienteId, so one client can have several
            // rows. Padrao is a plain flag: no constraint limits a client to one row with Padrao
            // true, so whether a client has exactly one such row, or none, depends only on what is
            // written. TipoChave is free text of up to twenty characters in the model, not an
            // integer code.
            migrationBuilder.CreateTable(
                name: "ChavesPixClientes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ClienteId = table.Column<int>(type: "INTEGER", nullable: false),
                    TipoChave = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    Chave = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    Padrao = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ChavesPixClientes", x => x.Id);
                    // This key cascades, so deleting a Clientes row deletes its ChavesPixClientes
                    // rows in the same statement, and while enforcement is on no row here can
                    // outlive its client.
                    table.ForeignKey(
                        name: "FK_ChavesPixClientes_Clientes_ClienteId",
                        column: x => x.ClienteId,
                        principalTable: "Clientes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ChavesPixCredores repeats the ChavesPixClientes layout column for column, keyed to
            // Credores instead of Clientes. Padrao again has no single-row constraint.
            migrationBuilder.CreateTable(
                name: "ChavesPixCredores",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CredorId = table.Column<int>(type: "INTEGER", nullable: false),
                    TipoChave = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    Chave = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    Padrao = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ChavesPixCredores", x => x.Id);
                    table.ForeignKey(
                        name: "FK_ChavesPixCredores_Credores_CredorId",
                        column: x => x.CredorId,
                        principalTable: "Credores",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Planejamentos belongs to exactly one Projetos row through the required ProjetoId.
            // Its Codigo has maxLength 3 and no uniqueness, so the schema lets two plans of the
            // same project share a Codigo. Its dates are independent of the project's DataInicio
            // and DataTermino, and nothing checks that they fall inside them.
            migrationBuilder.CreateTable(
                name: "Planejamentos",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", maxLength: 3, nullable: false),
                    ProjetoId = table.Column<int>(type: "INTEGER", nullable: false),
                    Nome = table.Column<string>(type: "TEXT", maxLength: 250, nullable: false),
                    DataInicio = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DataTermino = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Planejamentos", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Planejamentos_Projetos_ProjetoId",
                        column: x => x.ProjetoId,
                        principalTable: "Projetos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ClientesAdiantados stores a ValorCredito and a DataRegistro against one client and
            // one Titularidades row. Observacao is NOT NULL with no maxLength, so every insert
            // must supply a non-null string for it. Both keys cascade, so removing either the
            // client or the Titularidades row removes the record.
            migrationBuilder.CreateTable(
                name: "ClientesAdiantados",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ClienteId = table.Column<int>(type: "INTEGER", nullable: false),
                    TitularidadeId = table.Column<int>(type: "INTEGER", nullable: false),
                    DataRegistro = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ValorCredito = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Observacao = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ClientesAdiantados", x => x.Id);
                    table.ForeignKey(
                        name: "FK_ClientesAdiantados_Clientes_ClienteId",
                        column: x => x.ClienteId,
                        principalTable: "Clientes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ClientesAdiantados_Titularidades_TitularidadeId",
                        column: x => x.TitularidadeId,
                        principalTable: "Titularidades",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ContasBanco keeps SaldoInicial and SaldoAtual as two stored values. No trigger or
            // computed column in this schema derives SaldoAtual from MovimentacoesFinanceiras,
            // baixas or transfers, so it changes only when a writer sets it. DataInicializacao is
            // nullable here, while CartoesCredito makes its column of the same name required.
            migrationBuilder.CreateTable(
                name: "ContasBanco",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    BancoId = table.Column<int>(type: "INTEGER", nullable: false),
                    TitularidadeId = table.Column<int>(type: "INTEGER", nullable: false),
                    Agencia = table.Column<string>(type: "TEXT", maxLength: 10, nullable: false),
                    NomeAgencia = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    NumeroConta = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    SaldoInicial = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    SaldoAtual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    DataInicializacao = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ContasBanco", x => x.Id);
                    // Bancos cascades into ContasBanco, which cascades in turn into
                    // CartoesCredito. The optional ContaBancoId keys in LancamentosConciliados,
                    // MovimentacoesFinanceiras, TransferenciasContas and both Baixas tables take
                    // no action, and no cascade from Bancos removes rows in those tables. Deleting
                    // a Bancos row whose account is still referenced there therefore fails as a
                    // whole.
                    table.ForeignKey(
                        name: "FK_ContasBanco_Bancos_BancoId",
                        column: x => x.BancoId,
                        principalTable: "Bancos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Titularidades is the second required parent, so removing the Titularidades
                    // row removes this account too. The same no-action references can still make
                    // that delete fail.
                    table.ForeignKey(
                        name: "FK_ContasBanco_Titularidades_TitularidadeId",
                        column: x => x.TitularidadeId,
                        principalTable: "Titularidades",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ContasCaixas has the same balance columns as ContasBanco but no BancoId, Agencia or
            // NomeAgencia, and Titularidades is its only parent. Five tables reference it through
            // nullable, no-action ContaCaixaId keys, and each of them carries a ContaBancoId key
            // beside it.
            migrationBuilder.CreateTable(
                name: "ContasCaixas",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    NumeroConta = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    NomeConta = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    TitularidadeId = table.Column<int>(type: "INTEGER", nullable: false),
                    SaldoInicial = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    SaldoAtual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    DataInicializacao = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // A Titularidades delete removes the cash account through this cascade. The
                    // delete is refused if one of the five referencing tables still names the
                    // account and the same statement does not remove that row.
                    table.PrimaryKey("PK_ContasCaixas", x => x.Id);
                    table.ForeignKey(
                        name: "FK_ContasCaixas_Titularidades_TitularidadeId",
                        column: x => x.TitularidadeId,
                        principalTable: "Titularidades",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // CredoresAdiantados mirrors ClientesAdiantados for Credores, with the same required
            // Observacao of unbounded length and the same two cascading keys; only the column
            // order differs.
            migrationBuilder.CreateTable(
                name: "CredoresAdiantados",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CredorId = table.Column<int>(type: "INTEGER", nullable: false),
                    DataRegistro = table.Column<DateTime>(type: "TEXT", nullable: false),
                    TitularidadeId = table.Column<int>(type: "INTEGER", nullable: false),
                    ValorCredito = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Observacao = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CredoresAdiantados", x => x.Id);
                    table.ForeignKey(
                        name: "FK_CredoresAdiantados_Credores_CredorId",
                        column: x => x.CredorId,
                        principalTable: "Credores",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_CredoresAdiantados_Titularidades_TitularidadeId",
                        column: x => x.TitularidadeId,
                        principalTable: "Titularidades",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // TitulosPagar stores ValorBruto, ValorDescontos, ValorRetencoes and ValorLiquido as
            // four independent columns. The schema keeps no formula between them, none between
            // ValorLiquido and the ParcelasTitulosPagar rows, and no link between NumeroParcelas
            // and the number of parcel rows. A title with NumeroParcelas 3 and a single parcel row
            // is accepted, so any such consistency is kept, if at all, outside the database.
            migrationBuilder.CreateTable(
                name: "TitulosPagar",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    CredorId = table.Column<int>(type: "INTEGER", nullable: false),
                    TitularidadeId = table.Column<int>(type: "INTEGER", nullable: false),
                    DocumentoId = table.Column<int>(type: "INTEGER", nullable: false),
                    NumeroDocumento = table.Column<string>(type: "TEXT", maxLength: 50, nullable: false),
                    DataEmissao = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DataPrimeiroVencimento = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ValorBruto = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorDescontos = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorRetencoes = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorLiquido = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    NumeroParcelas = table.Column<int>(type: "INTEGER", nullable: false),
                    Observacoes = table.Column<string>(type: "TEXT", maxLength: 240, nullable: false),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // Codigo has maxLength 20 and no uniqueness. Observacoes is NOT NULL, so every
                    // insert must set it, and its 240-character limit exists only in the model.
                    table.PrimaryKey("PK_TitulosPagar", x => x.Id);
                    // Three required parents each cascade into TitulosPagar: removing the
                    // Credores, the Documentos or the Titularidades row deletes the title and
                    // everything under it. The delete is refused if a LancamentosCartaoCredito row
                    // that the same statement does not remove still names the title.
                    table.ForeignKey(
                        name: "FK_TitulosPagar_Credores_CredorId",
                        column: x => x.CredorId,
                        principalTable: "Credores",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TitulosPagar_Documentos_DocumentoId",
                        column: x => x.DocumentoId,
                        principalTable: "Documentos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TitulosPagar_Titularidades_TitularidadeId",
                        column: x => x.TitularidadeId,
                        principalTable: "Titularidades",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // TitulosReceber is TitulosPagar with ClienteId in place of CredorId: the same
            // lengths, the same four independent amount columns, and the same NumeroParcelas with
            // no link to the parcel count. No table reaches TitulosReceber, or any table below it,
            // through a no-action key, so a cascade into it from Clientes, Documentos or
            // Titularidades is never refused on its account.
            migrationBuilder.CreateTable(
                name: "TitulosReceber",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Codigo = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    ClienteId = table.Column<int>(type: "INTEGER", nullable: false),
                    TitularidadeId = table.Column<int>(type: "INTEGER", nullable: false),
                    DocumentoId = table.Column<int>(type: "INTEGER", nullable: false),
                    NumeroDocumento = table.Column<string>(type: "TEXT", maxLength: 50, nullable: false),
                    DataEmissao = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DataPrimeiroVencimento = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ValorBruto = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorDescontos = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorRetencoes = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorLiquido = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    NumeroParcelas = table.Column<int>(type: "INTEGER", nullable: false),
                    Observacoes = table.Column<string>(type: "TEXT", maxLength: 240, nullable: false),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TitulosReceber", x => x.Id);
                    table.ForeignKey(
                        name: "FK_TitulosReceber_Clientes_ClienteId",
                        column: x => x.ClienteId,
                        principalTable: "Clientes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TitulosReceber_Documentos_DocumentoId",
                        column: x => x.DocumentoId,
                        principalTable: "Documentos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TitulosReceber_Titularidades_TitularidadeId",
                        column: x => x.TitularidadeId,
                        principalTable: "Titularidades",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // TarefasProjeto stores Quantidade, ValorUnitario and ValorTotal side by side, and the
            // database does not compute one from the others. A row with Quantidade 3 and
            // ValorUnitario 10.00 keeps whatever ValorTotal the writer supplied, whether 30.00 or
            // another value. Mascara and Tipo are free text of up to 50 and 20 characters in the
            // model.
            migrationBuilder.CreateTable(
                name: "TarefasProjeto",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ProjetoId = table.Column<int>(type: "INTEGER", nullable: false),
                    Mascara = table.Column<string>(type: "TEXT", maxLength: 50, nullable: false),
                    Tipo = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    Descricao = table.Column<string>(type: "TEXT", maxLength: 250, nullable: false),
                    UnidadeMedidaId = table.Column<int>(type: "INTEGER", nullable: true),
                    Quantidade = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorUnitario = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorTotal = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TarefasProjeto", x => x.Id);
                    // Tasks are deleted with their project. Through this cascade a project delete
                    // also removes the TarefasPlanejamento, AssociacoesTarefasPagar and
                    // AssociacoesTarefasReceber rows tied to its tasks. That drops the links to
                    // parcels but leaves the parcels themselves in place.
                    table.ForeignKey(
                        name: "FK_TarefasProjeto_Projetos_ProjetoId",
                        column: x => x.ProjetoId,
                        principalTable: "Projetos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // The unit key is optional and takes no action. A task may have no unit at
                    // all, and the unit row a task names cannot be deleted for as long as the task
                    // refers to it.
                    table.ForeignKey(
                        name: "FK_TarefasProjeto_UnidadesMedida_UnidadeMedidaId",
                        column: x => x.UnidadeMedidaId,
                        principalTable: "UnidadesMedida",
                        principalColumn: "Id");
                });

            // CartoesCredito declares NumeroCartao with maxLength 4 and has a required
            // DataInicializacao, a Limite, and the same SaldoInicial and SaldoAtual pair as the
            // accounts. No database rule links SaldoAtual to Limite or to
            // LancamentosCartaoCredito. Observacoes is NOT NULL with no length bound.
            migrationBuilder.CreateTable(
                name: "CartoesCredito",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ApelidoCartao = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    BancoId = table.Column<int>(type: "INTEGER", nullable: false),
                    BandeiraCartao = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    TitularidadeId = table.Column<int>(type: "INTEGER", nullable: false),
                    NumeroCartao = table.Column<string>(type: "TEXT", maxLength: 4, nullable: false),
                    ContaCorrenteId = table.Column<int>(type: "INTEGER", nullable: false),
                    Observacoes = table.Column<string>(type: "TEXT", nullable: false),
                    Ativo = table.Column<bool>(type: "INTEGER", nullable: false),
                    SaldoInicial = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    SaldoAtual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    DataInicializacao = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Limite = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CartoesCredito", x => x.Id);
                    // Bancos reaches a card twice: directly through BancoId, and indirectly
                    // through the ContasBanco row named by ContaCorrenteId. SQLite follows both
                    // cascade paths. Nothing checks that the card's BancoId equals the BancoId of
                    // that ContasBanco row, so the two can point at different banks.
                    table.ForeignKey(
                        name: "FK_CartoesCredito_Bancos_BancoId",
                        column: x => x.BancoId,
                        principalTable: "Bancos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // The column is named ContaCorrenteId although it points at ContasBanco.Id, so
                    // queries and the index IX_CartoesCredito_ContaCorrenteId use that name.
                    // Because this key cascades, deleting the account deletes the card and, in
                    // turn, the card's LancamentosCartaoCredito rows.
                    table.ForeignKey(
                        name: "FK_CartoesCredito_ContasBanco_ContaCorrenteId",
                        column: x => x.ContaCorrenteId,
                        principalTable: "ContasBanco",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_CartoesCredito_Titularidades_TitularidadeId",
                        column: x => x.TitularidadeId,
                        principalTable: "Titularidades",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // LancamentosConciliados stores Origem and OrigemId as plain integers with no foreign
            // key. The database never checks that OrigemId names an existing row in any table, and
            // deleting the row it referred to leaves this entry in place. CredorClienteNome and
            // Descricao are text columns rather than keys, so a later change to a name in Credores
            // or Clientes does not alter them. SaldoAcumuladoNaConciliacao is a stored value that
            // the database never recomputes.
            migrationBuilder.CreateTable(
                name: "LancamentosConciliados",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Origem = table.Column<int>(type: "INTEGER", nullable: false),
                    OrigemId = table.Column<int>(type: "INTEGER", nullable: false),
                    DataMovimentacao = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DataConciliacao = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ContaBancoId = table.Column<int>(type: "INTEGER", nullable: true),
                    ContaCaixaId = table.Column<int>(type: "INTEGER", nullable: true),
                    Numero = table.Column<string>(type: "TEXT", maxLength: 30, nullable: false),
                    Descricao = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                    CredorClienteNome = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    SaldoAcumuladoNaConciliacao = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    // This table has no cascading foreign key, so no delete elsewhere ever removes
                    // one of its rows; they go only when deleted directly.
                    table.PrimaryKey("PK_LancamentosConciliados", x => x.Id);
                    // This key is optional and takes no action, as is the ContaCaixaId key below
                    // it. An account that still has conciliated entries cannot be deleted,
                    // directly or through a cascade from Bancos or Titularidades, while those
                    // entries exist. The schema does not require either ContaBancoId or
                    // ContaCaixaId to be set, and it does not forbid setting both.
                    table.ForeignKey(
                        name: "FK_LancamentosConciliados_ContasBanco_ContaBancoId",
                        column: x => x.ContaBancoId,
                        principalTable: "ContasBanco",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_LancamentosConciliados_ContasCaixas_ContaCaixaId",
                        column: x => x.ContaCaixaId,
                        principalTable: "ContasCaixas",
                        principalColumn: "Id");
                });

            // MovimentacoesFinanceiras has required Documentos and Titularidades parents that
            // cascade, and optional ContaCaixaId and ContaBancoId keys that do not. As in
            // LancamentosConciliados, no check demands one account or the other. TipoMovimentacao
            // is free text of up to 20 characters in the model, and the database does not tie
            // ValorTotal to the sum of the rateio rows under a movement.
            migrationBuilder.CreateTable(
                name: "MovimentacoesFinanceiras",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    NumeroDocumento = table.Column<string>(type: "TEXT", maxLength: 50, nullable: false),
                    DataMovimentacao = table.Column<DateTime>(type: "TEXT", nullable: false),
                    TipoMovimentacao = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    TitularidadeId = table.Column<int>(type: "INTEGER", nullable: false),
                    DocumentoId = table.Column<int>(type: "INTEGER", nullable: false),
                    ValorTotal = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ContaCaixaId = table.Column<int>(type: "INTEGER", nullable: true),
                    ContaBancoId = table.Column<int>(type: "INTEGER", nullable: true),
                    Observacao = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MovimentacoesFinanceiras", x => x.Id);
                    // These account keys take no action, so an account that still has movements
                    // cannot be deleted unless the same statement also removes those movements. A
                    // delete of the shared Titularidades row can do that through the cascading
                    // TitularidadeId key below.
                    table.ForeignKey(
                        name: "FK_MovimentacoesFinanceiras_ContasBanco_ContaBancoId",
                        column: x => x.ContaBancoId,
                        principalTable: "ContasBanco",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_MovimentacoesFinanceiras_ContasCaixas_ContaCaixaId",
                        column: x => x.ContaCaixaId,
                        principalTable: "ContasCaixas",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_MovimentacoesFinanceiras_Documentos_DocumentoId",
                        column: x => x.DocumentoId,
                        principalTable: "Documentos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_MovimentacoesFinanceiras_Titularidades_TitularidadeId",
                        column: x => x.TitularidadeId,
                        principalTable: "Titularidades",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // TransferenciasContas holds one Valor and one DataTransferencia for two sides, Origem
            // and Destino. Each side has its own Titularidades, Documentos, PlanosFinanceiros and
            // CentroCustos keys plus optional ContaCaixa and ContaBanco keys. That makes twelve
            // foreign keys: the eight required ones cascade and the four account keys take no
            // action. Nothing prevents the two sides from naming the same rows, and with no
            // triggers here the Saldo columns of the named accounts are not touched by an insert.
            migrationBuilder.CreateTable(
                name: "TransferenciasContas",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DataTransferencia = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Observacao = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true),
                    TitularidadeOrigemId = table.Column<int>(type: "INTEGER", nullable: false),
                    DocumentoOrigemId = table.Column<int>(type: "INTEGER", nullable: false),
                    PlanoFinanceiroOrigemId = table.Column<int>(type: "INTEGER", nullable: false),
                    CentroCustoOrigemId = table.Column<int>(type: "INTEGER", nullable: false),
                    ContaCaixaOrigemId = table.Column<int>(type: "INTEGER", nullable: true),
                    ContaBancoOrigemId = table.Column<int>(type: "INTEGER", nullable: true),
                    TitularidadeDestinoId = table.Column<int>(type: "INTEGER", nullable: false),
                    DocumentoDestinoId = table.Column<int>(type: "INTEGER", nullable: false),
                    PlanoFinanceiroDestinoId = table.Column<int>(type: "INTEGER", nullable: false),
                    CentroCustoDestinoId = table.Column<int>(type: "INTEGER", nullable: false),
                    ContaCaixaDestinoId = table.Column<int>(type: "INTEGER", nullable: true),
                    ContaBancoDestinoId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TransferenciasContas", x => x.Id);
                    // CentroCustoDestinoId and CentroCustoOrigemId both cascade from CentroCustos,
                    // so deleting a CentroCustos row removes every transfer where that row sits on
                    // either side. The Documentos, PlanosFinanceiros and Titularidades key pairs
                    // below behave the same way.
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_CentroCustos_CentroCustoDestinoId",
                        column: x => x.CentroCustoDestinoId,
                        principalTable: "CentroCustos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_CentroCustos_CentroCustoOrigemId",
                        column: x => x.CentroCustoOrigemId,
                        principalTable: "CentroCustos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // The four account keys are optional and take no action. An account named on
                    // either side of a transfer cannot be deleted while the transfer exists,
                    // unless the same statement also removes the transfer through one of its
                    // cascading keys.
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_ContasBanco_ContaBancoDestinoId",
                        column: x => x.ContaBancoDestinoId,
                        principalTable: "ContasBanco",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_ContasBanco_ContaBancoOrigemId",
                        column: x => x.ContaBancoOrigemId,
                        principalTable: "ContasBanco",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_ContasCaixas_ContaCaixaDestinoId",
                        column: x => x.ContaCaixaDestinoId,
                        principalTable: "ContasCaixas",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_ContasCaixas_ContaCaixaOrigemId",
                        column: x => x.ContaCaixaOrigemId,
                        principalTable: "ContasCaixas",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_Documentos_DocumentoDestinoId",
                        column: x => x.DocumentoDestinoId,
                        principalTable: "Documentos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_Documentos_DocumentoOrigemId",
                        column: x => x.DocumentoOrigemId,
                        principalTable: "Documentos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // A PlanosFinanceiros delete cascades here, but that same delete is refused if
                    // the plan still has child rows through PaiId or is named by an
                    // AcrescimosDescontos row. This cascade therefore runs only for plans with no
                    // child plans that no such row names.
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_PlanosFinanceiros_PlanoFinanceiroDestinoId",
                        column: x => x.PlanoFinanceiroDestinoId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_PlanosFinanceiros_PlanoFinanceiroOrigemId",
                        column: x => x.PlanoFinanceiroOrigemId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_Titularidades_TitularidadeDestinoId",
                        column: x => x.TitularidadeDestinoId,
                        principalTable: "Titularidades",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TransferenciasContas_Titularidades_TitularidadeOrigemId",
                        column: x => x.TitularidadeOrigemId,
                        principalTable: "Titularidades",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ParcelasTitulosPagar has no unique constraint on TituloPagarId and NumeroParcela
            // together, so two parcels of one title may share a number. Quitada is a stored flag,
            // and ValorAcrescimoIncremental, ValorDescontoIncremental and ValorLiquidoIncremental
            // are stored amounts. No trigger updates any of them when rows are added to
            // AcrescimosDescontosParcelasPagar or BaixasTitulosPagar.
            migrationBuilder.CreateTable(
                name: "ParcelasTitulosPagar",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TituloPagarId = table.Column<int>(type: "INTEGER", nullable: false),
                    NumeroParcela = table.Column<int>(type: "INTEGER", nullable: false),
                    DataVencimento = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ValorParcela = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Quitada = table.Column<bool>(type: "INTEGER", nullable: false),
                    ValorAcrescimoIncremental = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorDescontoIncremental = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorLiquidoIncremental = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ParcelasTitulosPagar", x => x.Id);
                    // Deleting a title deletes its parcels. The AcrescimosDescontosParcelasPagar,
                    // AssociacoesTarefasPagar, BaixasTitulosPagar and FormasPagamentoParcelasPagar
                    // rows beneath those parcels go with them, since all four tables cascade from
                    // the parcel.
                    table.ForeignKey(
                        name: "FK_ParcelasTitulosPagar_TitulosPagar_TituloPagarId",
                        column: x => x.TituloPagarId,
                        principalTable: "TitulosPagar",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row ties one title to one CentroCustos with a Percentual and a Valor. The
            // database checks neither that a title's percentages reach any total nor that Valor
            // matches Percentual: three rows of 33.33 are stored as given, even though they sum to
            // 99.99. Both keys cascade, so deleting the title or the CentroCustos row removes the
            // row.
            migrationBuilder.CreateTable(
                name: "RateiosCentrosCustoPagar",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TituloPagarId = table.Column<int>(type: "INTEGER", nullable: false),
                    CentroCustoId = table.Column<int>(type: "INTEGER", nullable: false),
                    Percentual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RateiosCentrosCustoPagar", x => x.Id);
                    table.ForeignKey(
                        name: "FK_RateiosCentrosCustoPagar_CentroCustos_CentroCustoId",
                        column: x => x.CentroCustoId,
                        principalTable: "CentroCustos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_RateiosCentrosCustoPagar_TitulosPagar_TituloPagarId",
                        column: x => x.TituloPagarId,
                        principalTable: "TitulosPagar",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // RateiosPlanosPagar has the layout of RateiosCentrosCustoPagar, with
            // PlanosFinanceiros in place of CentroCustos. The plan key cascades, so these rows
            // also go when a plan is deleted, which happens only for a plan with no child plans
            // that no AcrescimosDescontos row names.
            migrationBuilder.CreateTable(
                name: "RateiosPlanosPagar",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TituloPagarId = table.Column<int>(type: "INTEGER", nullable: false),
                    PlanoFinanceiroId = table.Column<int>(type: "INTEGER", nullable: false),
                    Percentual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RateiosPlanosPagar", x => x.Id);
                    table.ForeignKey(
                        name: "FK_RateiosPlanosPagar_PlanosFinanceiros_PlanoFinanceiroId",
                        column: x => x.PlanoFinanceiroId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_RateiosPlanosPagar_TitulosPagar_TituloPagarId",
                        column: x => x.TituloPagarId,
                        principalTable: "TitulosPagar",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // RetencoesTitulosPagar ties a Tipo string with no maxLength, and a Valor, to one
            // title and one plan. The database does not tie the sum of these Valor amounts to
            // TitulosPagar.ValorRetencoes.
            migrationBuilder.CreateTable(
                name: "RetencoesTitulosPagar",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TituloPagarId = table.Column<int>(type: "INTEGER", nullable: false),
                    PlanoFinanceiroId = table.Column<int>(type: "INTEGER", nullable: false),
                    Tipo = table.Column<string>(type: "TEXT", nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RetencoesTitulosPagar", x => x.Id);
                    table.ForeignKey(
                        name: "FK_RetencoesTitulosPagar_PlanosFinanceiros_PlanoFinanceiroId",
                        column: x => x.PlanoFinanceiroId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_RetencoesTitulosPagar_TitulosPagar_TituloPagarId",
                        column: x => x.TituloPagarId,
                        principalTable: "TitulosPagar",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ParcelasTitulosReceber repeats ParcelasTitulosPagar with TituloReceberId as its
            // parent. It likewise has no unique parcel number per title, and Quitada and the
            // incremental amounts are likewise stored, not derived.
            migrationBuilder.CreateTable(
                name: "ParcelasTitulosReceber",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TituloReceberId = table.Column<int>(type: "INTEGER", nullable: false),
                    NumeroParcela = table.Column<int>(type: "INTEGER", nullable: false),
                    DataVencimento = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ValorParcela = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Quitada = table.Column<bool>(type: "INTEGER", nullable: false),
                    ValorAcrescimoIncremental = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorDescontoIncremental = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorLiquidoIncremental = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ParcelasTitulosReceber", x => x.Id);
                    // This key cascades from TitulosReceber, so deleting a receivable title
                    // reaches its parcels and, from there, the four tables keyed by
                    // ParcelaTituloReceberId.
                    table.ForeignKey(
                        name: "FK_ParcelasTitulosReceber_TitulosReceber_TituloReceberId",
                        column: x => x.TituloReceberId,
                        principalTable: "TitulosReceber",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // RateiosCentrosCustoReceber is the Receber counterpart of RateiosCentrosCustoPagar,
            // with the same columns, the same lack of any sum rule on Percentual or Valor, and the
            // same two cascading keys.
            migrationBuilder.CreateTable(
                name: "RateiosCentrosCustoReceber",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TituloReceberId = table.Column<int>(type: "INTEGER", nullable: false),
                    CentroCustoId = table.Column<int>(type: "INTEGER", nullable: false),
                    Percentual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RateiosCentrosCustoReceber", x => x.Id);
                    table.ForeignKey(
                        name: "FK_RateiosCentrosCustoReceber_CentroCustos_CentroCustoId",
                        column: x => x.CentroCustoId,
                        principalTable: "CentroCustos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_RateiosCentrosCustoReceber_TitulosReceber_TituloReceberId",
                        column: x => x.TituloReceberId,
                        principalTable: "TitulosReceber",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // RateiosPlanosReceber is the Receber counterpart of RateiosPlanosPagar; both of its
            // keys cascade, one from the title and one from the plan.
            migrationBuilder.CreateTable(
                name: "RateiosPlanosReceber",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TituloReceberId = table.Column<int>(type: "INTEGER", nullable: false),
                    PlanoFinanceiroId = table.Column<int>(type: "INTEGER", nullable: false),
                    Percentual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RateiosPlanosReceber", x => x.Id);
                    table.ForeignKey(
                        name: "FK_RateiosPlanosReceber_PlanosFinanceiros_PlanoFinanceiroId",
                        column: x => x.PlanoFinanceiroId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_RateiosPlanosReceber_TitulosReceber_TituloReceberId",
                        column: x => x.TituloReceberId,
                        principalTable: "TitulosReceber",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // RetencoesTitulosReceber is the Receber counterpart of RetencoesTitulosPagar. Tipo is
            // again unbounded text, and the database does not tie the Valor amounts to
            // TitulosReceber.ValorRetencoes.
            migrationBuilder.CreateTable(
                name: "RetencoesTitulosReceber",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TituloReceberId = table.Column<int>(type: "INTEGER", nullable: false),
                    PlanoFinanceiroId = table.Column<int>(type: "INTEGER", nullable: false),
                    Tipo = table.Column<string>(type: "TEXT", nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RetencoesTitulosReceber", x => x.Id);
                    table.ForeignKey(
                        name: "FK_RetencoesTitulosReceber_PlanosFinanceiros_PlanoFinanceiroId",
                        column: x => x.PlanoFinanceiroId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_RetencoesTitulosReceber_TitulosReceber_TituloReceberId",
                        column: x => x.TituloReceberId,
                        principalTable: "TitulosReceber",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // TarefasPlanejamento joins one Planejamentos row to one TarefasProjeto row and gives
            // the pair its own DataInicio and DataTermino. Nothing checks that the plan and the
            // task belong to the same Projetos row, that the pair is unique, or that the dates
            // fall within the plan's dates.
            migrationBuilder.CreateTable(
                name: "TarefasPlanejamento",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PlanejamentoId = table.Column<int>(type: "INTEGER", nullable: false),
                    TarefaProjetoId = table.Column<int>(type: "INTEGER", nullable: false),
                    DataInicio = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DataTermino = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TarefasPlanejamento", x => x.Id);
                    // Both parent keys cascade, so deleting either the plan or the task removes
                    // the link, and deleting the project removes it along both paths at once.
                    table.ForeignKey(
                        name: "FK_TarefasPlanejamento_Planejamentos_PlanejamentoId",
                        column: x => x.PlanejamentoId,
                        principalTable: "Planejamentos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TarefasPlanejamento_TarefasProjeto_TarefaProjetoId",
                        column: x => x.TarefaProjetoId,
                        principalTable: "TarefasProjeto",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // LancamentosCartaoCredito rows belong to a card and carry required Titularidades,
            // PlanosFinanceiros and CentroCustos keys, all cascading, plus an optional
            // TituloPagarGeradoId. DataEmissao and DataVencimentoFatura are independent stored
            // dates, and nothing in the schema relates them to each other or to the card.
            migrationBuilder.CreateTable(
                name: "LancamentosCartaoCredito",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Descricao = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                    DataEmissao = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DataVencimentoFatura = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    CartaoCreditoId = table.Column<int>(type: "INTEGER", nullable: false),
                    TitularidadeId = table.Column<int>(type: "INTEGER", nullable: false),
                    PlanoFinanceiroId = table.Column<int>(type: "INTEGER", nullable: false),
                    CentroCustoId = table.Column<int>(type: "INTEGER", nullable: false),
                    TituloPagarGeradoId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LancamentosCartaoCredito", x => x.Id);
                    // There are four required, cascading parents: deleting the card, the
                    // CentroCustos, the PlanosFinanceiros or the Titularidades row removes the
                    // entry. A card delete reaches here whether it is direct or cascaded from
                    // Bancos, ContasBanco or Titularidades. A plan delete can still be refused by
                    // the PaiId and AcrescimosDescontos checks.
                    table.ForeignKey(
                        name: "FK_LancamentosCartaoCredito_CartoesCredito_CartaoCreditoId",
                        column: x => x.CartaoCreditoId,
                        principalTable: "CartoesCredito",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_LancamentosCartaoCredito_CentroCustos_CentroCustoId",
                        column: x => x.CentroCustoId,
                        principalTable: "CentroCustos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_LancamentosCartaoCredito_PlanosFinanceiros_PlanoFinanceiroId",
                        column: x => x.PlanoFinanceiroId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_LancamentosCartaoCredito_Titularidades_TitularidadeId",
                        column: x => x.TitularidadeId,
                        principalTable: "Titularidades",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // This key is optional and takes no action. While an entry names a title, that
                    // title cannot be deleted on its own, nor through a Credores or Documentos
                    // cascade, since neither reaches this table. The entry itself can be deleted
                    // at any time, leaving the title untouched.
                    table.ForeignKey(
                        name: "FK_LancamentosCartaoCredito_TitulosPagar_TituloPagarGeradoId",
                        column: x => x.TituloPagarGeradoId,
                        principalTable: "TitulosPagar",
                        principalColumn: "Id");
                });

            // RateiosCentrosCustoMovimentacao ties a movement to a CentroCustos with a Percentual
            // and a Valor, like the title rateios, and likewise has no sum rule. Both of its keys
            // cascade.
            migrationBuilder.CreateTable(
                name: "RateiosCentrosCustoMovimentacao",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    MovimentacaoFinanceiraId = table.Column<int>(type: "INTEGER", nullable: false),
                    CentroCustoId = table.Column<int>(type: "INTEGER", nullable: false),
                    Percentual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RateiosCentrosCustoMovimentacao", x => x.Id);
                    table.ForeignKey(
                        name: "FK_RateiosCentrosCustoMovimentacao_CentroCustos_CentroCustoId",
                        column: x => x.CentroCustoId,
                        principalTable: "CentroCustos",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_RateiosCentrosCustoMovimentacao_MovimentacoesFinanceiras_MovimentacaoFinanceiraId",
                        column: x => x.MovimentacaoFinanceiraId,
                        principalTable: "MovimentacoesFinanceiras",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // RateiosPlanosMovimentacao is the plan counterpart; deleting the movement or the plan
            // removes the row.
            migrationBuilder.CreateTable(
                name: "RateiosPlanosMovimentacao",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    MovimentacaoFinanceiraId = table.Column<int>(type: "INTEGER", nullable: false),
                    PlanoFinanceiroId = table.Column<int>(type: "INTEGER", nullable: false),
                    Percentual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RateiosPlanosMovimentacao", x => x.Id);
                    table.ForeignKey(
                        name: "FK_RateiosPlanosMovimentacao_MovimentacoesFinanceiras_MovimentacaoFinanceiraId",
                        column: x => x.MovimentacaoFinanceiraId,
                        principalTable: "MovimentacoesFinanceiras",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_RateiosPlanosMovimentacao_PlanosFinanceiros_PlanoFinanceiroId",
                        column: x => x.PlanoFinanceiroId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each AcrescimosDescontosParcelasPagar row can carry both a ValorAcrescimo and a
            // ValorDesconto, each with its own optional PlanosFinanceiros key, plus a stored
            // ValorLiquidoAtual. The database does not compute ValorLiquidoAtual and does not
            // require a plan when an amount is nonzero. It also does not update the parcel's
            // incremental columns from these rows.
            migrationBuilder.CreateTable(
                name: "AcrescimosDescontosParcelasPagar",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParcelaTituloPagarId = table.Column<int>(type: "INTEGER", nullable: false),
                    DataRegistro = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ValorAcrescimo = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    PlanoFinanceiroAcrescimoId = table.Column<int>(type: "INTEGER", nullable: true),
                    ValorDesconto = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    PlanoFinanceiroDescontoId = table.Column<int>(type: "INTEGER", nullable: true),
                    ValorLiquidoAtual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AcrescimosDescontosParcelasPagar", x => x.Id);
                    // The parcel key cascades, so these rows are deleted with their parcel, and so
                    // with the title above it.
                    table.ForeignKey(
                        name: "FK_AcrescimosDescontosParcelasPagar_ParcelasTitulosPagar_ParcelaTituloPagarId",
                        column: x => x.ParcelaTituloPagarId,
                        principalTable: "ParcelasTitulosPagar",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Both plan keys take no action, unlike the cascading plan keys of the rateio
                    // and retencao tables. A plan named here cannot be deleted, and the refusal
                    // covers the whole statement, including the cascade that would have removed
                    // its rateios and retencoes.
                    table.ForeignKey(
                        name: "FK_AcrescimosDescontosParcelasPagar_PlanosFinanceiros_PlanoFinanceiroAcrescimoId",
                        column: x => x.PlanoFinanceiroAcrescimoId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_AcrescimosDescontosParcelasPagar_PlanosFinanceiros_PlanoFinanceiroDescontoId",
                        column: x => x.PlanoFinanceiroDescontoId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id");
                });

            // AssociacoesTarefasPagar links a parcel to a project task with a ValorAssociado.
            // There is no unique constraint on the pair, and no rule ties ValorAssociado to the
            // parcel amount or to the task's ValorTotal, so one parcel can be linked to the same
            // task in several rows.
            migrationBuilder.CreateTable(
                name: "AssociacoesTarefasPagar",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TarefaProjetoId = table.Column<int>(type: "INTEGER", nullable: false),
                    ParcelaTituloPagarId = table.Column<int>(type: "INTEGER", nullable: false),
                    ValorAssociado = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AssociacoesTarefasPagar", x => x.Id);
                    // Both keys cascade: deleting the parcel or the task deletes the link, and a
                    // project delete reaches the link through TarefasProjeto.
                    table.ForeignKey(
                        name: "FK_AssociacoesTarefasPagar_ParcelasTitulosPagar_ParcelaTituloPagarId",
                        column: x => x.ParcelaTituloPagarId,
                        principalTable: "ParcelasTitulosPagar",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AssociacoesTarefasPagar_TarefasProjeto_TarefaProjetoId",
                        column: x => x.TarefaProjetoId,
                        principalTable: "TarefasProjeto",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // BaixasTitulosPagar records TipoBaixa as free text of up to 20 characters in the
            // model, a DataBaixa, two amounts, and optional ContaCaixaId and ContaBancoId.
            // Observacao is NOT NULL here but nullable in BaixasTitulosReceber, so inserts on the
            // Pagar side must supply a string. No trigger sets ParcelasTitulosPagar.Quitada or
            // changes any Saldo column when a row is inserted.
            migrationBuilder.CreateTable(
                name: "BaixasTitulosPagar",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParcelaTituloPagarId = table.Column<int>(type: "INTEGER", nullable: false),
                    TipoBaixa = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    DataBaixa = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ValorBruto = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorLiquido = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ContaCaixaId = table.Column<int>(type: "INTEGER", nullable: true),
                    ContaBancoId = table.Column<int>(type: "INTEGER", nullable: true),
                    Observacao = table.Column<string>(type: "TEXT", maxLength: 240, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BaixasTitulosPagar", x => x.Id);
                    // The account keys take no action, so an account with baixas cannot be deleted
                    // while those baixas exist. A cascade from the parcel, by contrast, removes
                    // the baixa and leaves the account as it was.
                    table.ForeignKey(
                        name: "FK_BaixasTitulosPagar_ContasBanco_ContaBancoId",
                        column: x => x.ContaBancoId,
                        principalTable: "ContasBanco",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_BaixasTitulosPagar_ContasCaixas_ContaCaixaId",
                        column: x => x.ContaCaixaId,
                        principalTable: "ContasCaixas",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_BaixasTitulosPagar_ParcelasTitulosPagar_ParcelaTituloPagarId",
                        column: x => x.ParcelaTituloPagarId,
                        principalTable: "ParcelasTitulosPagar",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // FormasPagamentoParcelasPagar stores Tipo as an integer, unlike the string TipoBaixa
            // of the baixa tables, next to Valor and Percentual. ChavePix, NumeroBoleto,
            // CodigoBarras and Observacao are all NOT NULL here, so every row must carry a
            // non-null string in each of them whatever its Tipo. The Receber counterpart lets them
            // be null.
            migrationBuilder.CreateTable(
                name: "FormasPagamentoParcelasPagar",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParcelaTituloPagarId = table.Column<int>(type: "INTEGER", nullable: false),
                    Tipo = table.Column<int>(type: "INTEGER", nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Percentual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ChavePix = table.Column<string>(type: "TEXT", maxLength: 150, nullable: false),
                    NumeroBoleto = table.Column<string>(type: "TEXT", maxLength: 50, nullable: false),
                    CodigoBarras = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    Observacao = table.Column<string>(type: "TEXT", maxLength: 240, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FormasPagamentoParcelasPagar", x => x.Id);
                    table.ForeignKey(
                        name: "FK_FormasPagamentoParcelasPagar_ParcelasTitulosPagar_ParcelaTituloPagarId",
                        column: x => x.ParcelaTituloPagarId,
                        principalTable: "ParcelasTitulosPagar",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // AcrescimosDescontosParcelasReceber is the Receber counterpart of
            // AcrescimosDescontosParcelasPagar, with the same two optional, no-action plan keys,
            // so any plan named here cannot be deleted.
            migrationBuilder.CreateTable(
                name: "AcrescimosDescontosParcelasReceber",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParcelaTituloReceberId = table.Column<int>(type: "INTEGER", nullable: false),
                    DataRegistro = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ValorAcrescimo = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    PlanoFinanceiroAcrescimoId = table.Column<int>(type: "INTEGER", nullable: true),
                    ValorDesconto = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    PlanoFinanceiroDescontoId = table.Column<int>(type: "INTEGER", nullable: true),
                    ValorLiquidoAtual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AcrescimosDescontosParcelasReceber", x => x.Id);
                    table.ForeignKey(
                        name: "FK_AcrescimosDescontosParcelasReceber_ParcelasTitulosReceber_ParcelaTituloReceberId",
                        column: x => x.ParcelaTituloReceberId,
                        principalTable: "ParcelasTitulosReceber",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AcrescimosDescontosParcelasReceber_PlanosFinanceiros_PlanoFinanceiroAcrescimoId",
                        column: x => x.PlanoFinanceiroAcrescimoId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_AcrescimosDescontosParcelasReceber_PlanosFinanceiros_PlanoFinanceiroDescontoId",
                        column: x => x.PlanoFinanceiroDescontoId,
                        principalTable: "PlanosFinanceiros",
                        principalColumn: "Id");
                });

            // AssociacoesTarefasReceber is the Receber counterpart of AssociacoesTarefasPagar,
            // with the same lack of uniqueness on the parcel and task pair and the same two
            // cascading keys.
            migrationBuilder.CreateTable(
                name: "AssociacoesTarefasReceber",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TarefaProjetoId = table.Column<int>(type: "INTEGER", nullable: false),
                    ParcelaTituloReceberId = table.Column<int>(type: "INTEGER", nullable: false),
                    ValorAssociado = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AssociacoesTarefasReceber", x => x.Id);
                    table.ForeignKey(
                        name: "FK_AssociacoesTarefasReceber_ParcelasTitulosReceber_ParcelaTituloReceberId",
                        column: x => x.ParcelaTituloReceberId,
                        principalTable: "ParcelasTitulosReceber",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AssociacoesTarefasReceber_TarefasProjeto_TarefaProjetoId",
                        column: x => x.TarefaProjetoId,
                        principalTable: "TarefasProjeto",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // BaixasTitulosReceber has the shape of BaixasTitulosPagar except that Observacao is
            // nullable; its account keys likewise take no action.
            migrationBuilder.CreateTable(
                name: "BaixasTitulosReceber",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParcelaTituloReceberId = table.Column<int>(type: "INTEGER", nullable: false),
                    TipoBaixa = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    DataBaixa = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ValorBruto = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ValorLiquido = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ContaCaixaId = table.Column<int>(type: "INTEGER", nullable: true),
                    ContaBancoId = table.Column<int>(type: "INTEGER", nullable: true),
                    Observacao = table.Column<string>(type: "TEXT", maxLength: 240, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BaixasTitulosReceber", x => x.Id);
                    table.ForeignKey(
                        name: "FK_BaixasTitulosReceber_ContasBanco_ContaBancoId",
                        column: x => x.ContaBancoId,
                        principalTable: "ContasBanco",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_BaixasTitulosReceber_ContasCaixas_ContaCaixaId",
                        column: x => x.ContaCaixaId,
                        principalTable: "ContasCaixas",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_BaixasTitulosReceber_ParcelasTitulosReceber_ParcelaTituloReceberId",
                        column: x => x.ParcelaTituloReceberId,
                        principalTable: "ParcelasTitulosReceber",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // FormasRecebimentoParcelasReceber has the shape of FormasPagamentoParcelasPagar
            // except that ChavePix, NumeroBoleto, CodigoBarras and Observacao are nullable. A row
            // therefore needs only its parcel, Tipo, Valor and Percentual.
            migrationBuilder.CreateTable(
                name: "FormasRecebimentoParcelasReceber",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParcelaTituloReceberId = table.Column<int>(type: "INTEGER", nullable: false),
                    Tipo = table.Column<int>(type: "INTEGER", nullable: false),
                    Valor = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    Percentual = table.Column<decimal>(type: "TEXT", precision: 18, scale: 2, nullable: false),
                    ChavePix = table.Column<string>(type: "TEXT", maxLength: 150, nullable: true),
                    NumeroBoleto = table.Column<string>(type: "TEXT", maxLength: 50, nullable: true),
                    CodigoBarras = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    Observacao = table.Column<string>(type: "TEXT", maxLength: 240, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FormasRecebimentoParcelasReceber", x => x.Id);
                    table.ForeignKey(
                        name: "FK_FormasRecebimentoParcelasReceber_ParcelasTitulosReceber_ParcelaTituloReceberId",
                        column: x => x.ParcelaTituloReceberId,
                        principalTable: "ParcelasTitulosReceber",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // SQLite does not index foreign key columns by itself, so from here on Up adds one
            // index per foreign key column. Each index serves lookups of children by parent,
            // including the child search SQLite makes for every parent row it deletes or checks;
            // without the index that search scans the whole child table. None of the indexes is
            // unique, so they allow duplicates and constrain nothing.
            migrationBuilder.CreateIndex(
                name: "IX_AcrescimosDescontosParcelasPagar_ParcelaTituloPagarId",
                table: "AcrescimosDescontosParcelasPagar",
                column: "ParcelaTituloPagarId");

            // Plan keys get indexes even though they take no action, because each
            // PlanosFinanceiros delete must look in this table for references to the deleted plan.
            migrationBuilder.CreateIndex(
                name: "IX_AcrescimosDescontosParcelasPagar_PlanoFinanceiroAcrescimoId",
                table: "AcrescimosDescontosParcelasPagar",
                column: "PlanoFinanceiroAcrescimoId");

            migrationBuilder.CreateIndex(
                name: "IX_AcrescimosDescontosParcelasPagar_PlanoFinanceiroDescontoId",
                table: "AcrescimosDescontosParcelasPagar",
                column: "PlanoFinanceiroDescontoId");

            migrationBuilder.CreateIndex(
                name: "IX_AcrescimosDescontosParcelasReceber_ParcelaTituloReceberId",
                table: "AcrescimosDescontosParcelasReceber",
                column: "ParcelaTituloReceberId");

            migrationBuilder.CreateIndex(
                name: "IX_AcrescimosDescontosParcelasReceber_PlanoFinanceiroAcrescimoId",
                table: "AcrescimosDescontosParcelasReceber",
                column: "PlanoFinanceiroAcrescimoId");

            migrationBuilder.CreateIndex(
                name: "IX_AcrescimosDescontosParcelasReceber_PlanoFinanceiroDescontoId",
                table: "AcrescimosDescontosParcelasReceber",
                column: "PlanoFinanceiroDescontoId");

            migrationBuilder.CreateIndex(
                name: "IX_AssociacoesTarefasPagar_ParcelaTituloPagarId",
                table: "AssociacoesTarefasPagar",
                column: "ParcelaTituloPagarId");

            migrationBuilder.CreateIndex(
                name: "IX_AssociacoesTarefasPagar_TarefaProjetoId",
                table: "AssociacoesTarefasPagar",
                column: "TarefaProjetoId");

            migrationBuilder.CreateIndex(
                name: "IX_AssociacoesTarefasReceber_ParcelaTituloReceberId",
                table: "AssociacoesTarefasReceber",
                column: "ParcelaTituloReceberId");

            migrationBuilder.CreateIndex(
                name: "IX_AssociacoesTarefasReceber_TarefaProjetoId",
                table: "AssociacoesTarefasReceber",
                column: "TarefaProjetoId");

            migrationBuilder.CreateIndex(
                name: "IX_BaixasTitulosPagar_ContaBancoId",
                table: "BaixasTitulosPagar",
                column: "ContaBancoId");

            migrationBuilder.CreateIndex(
                name: "IX_BaixasTitulosPagar_ContaCaixaId",
                table: "BaixasTitulosPagar",
                column: "ContaCaixaId");

            migrationBuilder.CreateIndex(
                name: "IX_BaixasTitulosPagar_ParcelaTituloPagarId",
                table: "BaixasTitulosPagar",
                column: "ParcelaTituloPagarId");

            migrationBuilder.CreateIndex(
                name: "IX_BaixasTitulosReceber_ContaBancoId",
                table: "BaixasTitulosReceber",
                column: "ContaBancoId");

            migrationBuilder.CreateIndex(
                name: "IX_BaixasTitulosReceber_ContaCaixaId",
                table: "BaixasTitulosReceber",
                column: "ContaCaixaId");

            migrationBuilder.CreateIndex(
                name: "IX_BaixasTitulosReceber_ParcelaTituloReceberId",
                table: "BaixasTitulosReceber",
                column: "ParcelaTituloReceberId");

            migrationBuilder.CreateIndex(
                name: "IX_CartoesCredito_BancoId",
                table: "CartoesCredito",
                column: "BancoId");

            // The index is named after the ContaCorrenteId column rather than after ContasBanco,
            // because every index name here follows the IX_Table_Column pattern.
            migrationBuilder.CreateIndex(
                name: "IX_CartoesCredito_ContaCorrenteId",
                table: "CartoesCredito",
                column: "ContaCorrenteId");

            migrationBuilder.CreateIndex(
                name: "IX_CartoesCredito_TitularidadeId",
                table: "CartoesCredito",
                column: "TitularidadeId");

            migrationBuilder.CreateIndex(
                name: "IX_ChavesPixClientes_ClienteId",
                table: "ChavesPixClientes",
                column: "ClienteId");

            migrationBuilder.CreateIndex(
                name: "IX_ChavesPixCredores_CredorId",
                table: "ChavesPixCredores",
                column: "CredorId");

            migrationBuilder.CreateIndex(
                name: "IX_ClientesAdiantados_ClienteId",
                table: "ClientesAdiantados",
                column: "ClienteId");

            migrationBuilder.CreateIndex(
                name: "IX_ClientesAdiantados_TitularidadeId",
                table: "ClientesAdiantados",
                column: "TitularidadeId");

            migrationBuilder.CreateIndex(
                name: "IX_ContasBanco_BancoId",
                table: "ContasBanco",
                column: "BancoId");

            migrationBuilder.CreateIndex(
                name: "IX_ContasBanco_TitularidadeId",
                table: "ContasBanco",
                column: "TitularidadeId");

            migrationBuilder.CreateIndex(
                name: "IX_ContasCaixas_TitularidadeId",
                table: "ContasCaixas",
                column: "TitularidadeId");

            migrationBuilder.CreateIndex(
                name: "IX_CredoresAdiantados_CredorId",
                table: "CredoresAdiantados",
                column: "CredorId");

            migrationBuilder.CreateIndex(
                name: "IX_CredoresAdiantados_TitularidadeId",
                table: "CredoresAdiantados",
                column: "TitularidadeId");

            migrationBuilder.CreateIndex(
                name: "IX_FormasPagamentoParcelasPagar_ParcelaTituloPagarId",
                table: "FormasPagamentoParcelasPagar",
                column: "ParcelaTituloPagarId");

            migrationBuilder.CreateIndex(
                name: "IX_FormasRecebimentoParcelasReceber_ParcelaTituloReceberId",
                table: "FormasRecebimentoParcelasReceber",
                column: "ParcelaTituloReceberId");

            migrationBuilder.CreateIndex(
                name: "IX_LancamentosCartaoCredito_CartaoCreditoId",
                table: "LancamentosCartaoCredito",
                column: "CartaoCreditoId");

            migrationBuilder.CreateIndex(
                name: "IX_LancamentosCartaoCredito_CentroCustoId",
                table: "LancamentosCartaoCredito",
                column: "CentroCustoId");

            migrationBuilder.CreateIndex(
                name: "IX_LancamentosCartaoCredito_PlanoFinanceiroId",
                table: "LancamentosCartaoCredito",
                column: "PlanoFinanceiroId");

            migrationBuilder.CreateIndex(
                name: "IX_LancamentosCartaoCredito_TitularidadeId",
                table: "LancamentosCartaoCredito",
                column: "TitularidadeId");

            // This index also serves the reference check when a TitulosPagar row is deleted, since
            // TituloPagarGeradoId is a no-action key that can refuse that delete.
            migrationBuilder.CreateIndex(
                name: "IX_LancamentosCartaoCredito_TituloPagarGeradoId",
                table: "LancamentosCartaoCredito",
                column: "TituloPagarGeradoId");

            migrationBuilder.CreateIndex(
                name: "IX_LancamentosConciliados_ContaBancoId",
                table: "LancamentosConciliados",
                column: "ContaBancoId");

            migrationBuilder.CreateIndex(
                name: "IX_LancamentosConciliados_ContaCaixaId",
                table: "LancamentosConciliados",
                column: "ContaCaixaId");

            migrationBuilder.CreateIndex(
                name: "IX_MovimentacoesFinanceiras_ContaBancoId",
                table: "MovimentacoesFinanceiras",
                column: "ContaBancoId");

            migrationBuilder.CreateIndex(
                name: "IX_MovimentacoesFinanceiras_ContaCaixaId",
                table: "MovimentacoesFinanceiras",
                column: "ContaCaixaId");

            migrationBuilder.CreateIndex(
                name: "IX_MovimentacoesFinanceiras_DocumentoId",
                table: "MovimentacoesFinanceiras",
                column: "DocumentoId");

            migrationBuilder.CreateIndex(
                name: "IX_MovimentacoesFinanceiras_TitularidadeId",
                table: "MovimentacoesFinanceiras",
                column: "TitularidadeId");

            // This index supports listing a title's parcels by TituloPagarId. It covers only that
            // column, so ordering a title's parcels by NumeroParcela still needs a sort.
            migrationBuilder.CreateIndex(
                name: "IX_ParcelasTitulosPagar_TituloPagarId",
                table: "ParcelasTitulosPagar",
                column: "TituloPagarId");

            migrationBuilder.CreateIndex(
                name: "IX_ParcelasTitulosReceber_TituloReceberId",
                table: "ParcelasTitulosReceber",
                column: "TituloReceberId");

            migrationBuilder.CreateIndex(
                name: "IX_Planejamentos_ProjetoId",
                table: "Planejamentos",
                column: "ProjetoId");

            // This index lets SQLite find a plan's children, both when reading the tree and when
            // checking the no-action PaiId reference on delete.
            migrationBuilder.CreateIndex(
                name: "IX_PlanosFinanceiros_PaiId",
                table: "PlanosFinanceiros",
                column: "PaiId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosCentrosCustoMovimentacao_CentroCustoId",
                table: "RateiosCentrosCustoMovimentacao",
                column: "CentroCustoId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosCentrosCustoMovimentacao_MovimentacaoFinanceiraId",
                table: "RateiosCentrosCustoMovimentacao",
                column: "MovimentacaoFinanceiraId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosCentrosCustoPagar_CentroCustoId",
                table: "RateiosCentrosCustoPagar",
                column: "CentroCustoId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosCentrosCustoPagar_TituloPagarId",
                table: "RateiosCentrosCustoPagar",
                column: "TituloPagarId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosCentrosCustoReceber_CentroCustoId",
                table: "RateiosCentrosCustoReceber",
                column: "CentroCustoId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosCentrosCustoReceber_TituloReceberId",
                table: "RateiosCentrosCustoReceber",
                column: "TituloReceberId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosPlanosMovimentacao_MovimentacaoFinanceiraId",
                table: "RateiosPlanosMovimentacao",
                column: "MovimentacaoFinanceiraId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosPlanosMovimentacao_PlanoFinanceiroId",
                table: "RateiosPlanosMovimentacao",
                column: "PlanoFinanceiroId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosPlanosPagar_PlanoFinanceiroId",
                table: "RateiosPlanosPagar",
                column: "PlanoFinanceiroId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosPlanosPagar_TituloPagarId",
                table: "RateiosPlanosPagar",
                column: "TituloPagarId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosPlanosReceber_PlanoFinanceiroId",
                table: "RateiosPlanosReceber",
                column: "PlanoFinanceiroId");

            migrationBuilder.CreateIndex(
                name: "IX_RateiosPlanosReceber_TituloReceberId",
                table: "RateiosPlanosReceber",
                column: "TituloReceberId");

            migrationBuilder.CreateIndex(
                name: "IX_RetencoesTitulosPagar_PlanoFinanceiroId",
                table: "RetencoesTitulosPagar",
                column: "PlanoFinanceiroId");

            migrationBuilder.CreateIndex(
                name: "IX_RetencoesTitulosPagar_TituloPagarId",
                table: "RetencoesTitulosPagar",
                column: "TituloPagarId");

            migrationBuilder.CreateIndex(
                name: "IX_RetencoesTitulosReceber_PlanoFinanceiroId",
                table: "RetencoesTitulosReceber",
                column: "PlanoFinanceiroId");

            migrationBuilder.CreateIndex(
                name: "IX_RetencoesTitulosReceber_TituloReceberId",
                table: "RetencoesTitulosReceber",
                column: "TituloReceberId");

            migrationBuilder.CreateIndex(
                name: "IX_TarefasPlanejamento_PlanejamentoId",
                table: "TarefasPlanejamento",
                column: "PlanejamentoId");

            migrationBuilder.CreateIndex(
                name: "IX_TarefasPlanejamento_TarefaProjetoId",
                table: "TarefasPlanejamento",
                column: "TarefaProjetoId");

            migrationBuilder.CreateIndex(
                name: "IX_TarefasProjeto_ProjetoId",
                table: "TarefasProjeto",
                column: "ProjetoId");

            migrationBuilder.CreateIndex(
                name: "IX_TarefasProjeto_UnidadeMedidaId",
                table: "TarefasProjeto",
                column: "UnidadeMedidaId");

            migrationBuilder.CreateIndex(
                name: "IX_TitulosPagar_CredorId",
                table: "TitulosPagar",
                column: "CredorId");

            migrationBuilder.CreateIndex(
                name: "IX_TitulosPagar_DocumentoId",
                table: "TitulosPagar",
                column: "DocumentoId");

            migrationBuilder.CreateIndex(
                name: "IX_TitulosPagar_TitularidadeId",
                table: "TitulosPagar",
                column: "TitularidadeId");

            migrationBuilder.CreateIndex(
                name: "IX_TitulosReceber_ClienteId",
                table: "TitulosReceber",
                column: "ClienteId");

            migrationBuilder.CreateIndex(
                name: "IX_TitulosReceber_DocumentoId",
                table: "TitulosReceber",
                column: "DocumentoId");

            migrationBuilder.CreateIndex(
                name: "IX_TitulosReceber_TitularidadeId",
                table: "TitulosReceber",
                column: "TitularidadeId");

            // TransferenciasContas gets one index for each of its twelve keys. A lookup from any
            // Origem or Destino parent, and every cascade or check into this table, can therefore
            // use an index.
            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_CentroCustoDestinoId",
                table: "TransferenciasContas",
                column: "CentroCustoDestinoId");

            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_CentroCustoOrigemId",
                table: "TransferenciasContas",
                column: "CentroCustoOrigemId");

            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_ContaBancoDestinoId",
                table: "TransferenciasContas",
                column: "ContaBancoDestinoId");

            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_ContaBancoOrigemId",
                table: "TransferenciasContas",
                column: "ContaBancoOrigemId");

            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_ContaCaixaDestinoId",
                table: "TransferenciasContas",
                column: "ContaCaixaDestinoId");

            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_ContaCaixaOrigemId",
                table: "TransferenciasContas",
                column: "ContaCaixaOrigemId");

            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_DocumentoDestinoId",
                table: "TransferenciasContas",
                column: "DocumentoDestinoId");

            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_DocumentoOrigemId",
                table: "TransferenciasContas",
                column: "DocumentoOrigemId");

            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_PlanoFinanceiroDestinoId",
                table: "TransferenciasContas",
                column: "PlanoFinanceiroDestinoId");

            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_PlanoFinanceiroOrigemId",
                table: "TransferenciasContas",
                column: "PlanoFinanceiroOrigemId");

            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_TitularidadeDestinoId",
                table: "TransferenciasContas",
                column: "TitularidadeDestinoId");

            // Index creation comes after all tables are created. Each index needs only its own
            // table, so the order among these calls has no effect.
            migrationBuilder.CreateIndex(
                name: "IX_TransferenciasContas_TitularidadeOrigemId",
                table: "TransferenciasContas",
                column: "TitularidadeOrigemId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes every table Up created. Tables that nothing references go first, then
            // their parents, and Titularidades last. With SQLite foreign key enforcement on,
            // dropping a parent runs an implicit delete of its rows, which would cascade into a
            // child table still present or be refused by it. No DropIndex calls are needed, since
            // SQLite drops a table's indexes with the table, and all data in the dropped tables is
            // lost.
            migrationBuilder.DropTable(
                name: "AcrescimosDescontosParcelasPagar");

            migrationBuilder.DropTable(
                name: "AcrescimosDescontosParcelasReceber");

            migrationBuilder.DropTable(
                name: "AssociacoesTarefasPagar");

            migrationBuilder.DropTable(
                name: "AssociacoesTarefasReceber");

            migrationBuilder.DropTable(
                name: "BaixasTitulosPagar");

            migrationBuilder.DropTable(
                name: "BaixasTitulosReceber");

            migrationBuilder.DropTable(
                name: "ChavesPixClientes");

            migrationBuilder.DropTable(
                name: "ChavesPixCredores");

            migrationBuilder.DropTable(
                name: "ClientesAdiantados");

            migrationBuilder.DropTable(
                name: "CredoresAdiantados");

            migrationBuilder.DropTable(
                name: "FormasPagamentoParcelasPagar");

            migrationBuilder.DropTable(
                name: "FormasRecebimentoParcelasReceber");

            // LancamentosCartaoCredito is dropped before CartoesCredito and TitulosPagar, both of
            // which it references.
            migrationBuilder.DropTable(
                name: "LancamentosCartaoCredito");

            migrationBuilder.DropTable(
                name: "LancamentosConciliados");

            migrationBuilder.DropTable(
                name: "RateiosCentrosCustoMovimentacao");

            migrationBuilder.DropTable(
                name: "RateiosCentrosCustoPagar");

            migrationBuilder.DropTable(
                name: "RateiosCentrosCustoReceber");

            migrationBuilder.DropTable(
                name: "RateiosPlanosMovimentacao");

            migrationBuilder.DropTable(
                name: "RateiosPlanosPagar");

            migrationBuilder.DropTable(
                name: "RateiosPlanosReceber");

            migrationBuilder.DropTable(
                name: "RetencoesTitulosPagar");

            migrationBuilder.DropTable(
                name: "RetencoesTitulosReceber");

            migrationBuilder.DropTable(
                name: "TarefasPlanejamento");

            // TransferenciasContas has to go before CentroCustos, ContasBanco, ContasCaixas,
            // Documentos, PlanosFinanceiros and Titularidades, all six of which it references.
            migrationBuilder.DropTable(
                name: "TransferenciasContas");

            // The parcel tables can be dropped only now, after the AcrescimosDescontos,
            // AssociacoesTarefas, Baixas and Formas tables keyed to them.
            migrationBuilder.DropTable(
                name: "ParcelasTitulosPagar");

            migrationBuilder.DropTable(
                name: "ParcelasTitulosReceber");

            // CartoesCredito follows LancamentosCartaoCredito, its only child, and precedes
            // ContasBanco and Bancos, which it references.
            migrationBuilder.DropTable(
                name: "CartoesCredito");

            // MovimentacoesFinanceiras follows its two rateio tables, which reference it.
            migrationBuilder.DropTable(
                name: "MovimentacoesFinanceiras");

            migrationBuilder.DropTable(
                name: "Planejamentos");

            // TarefasProjeto waits for TarefasPlanejamento and both AssociacoesTarefas tables, and
            // it precedes Projetos and UnidadesMedida.
            migrationBuilder.DropTable(
                name: "TarefasProjeto");

            // CentroCustos goes once the three centro de custo rateio tables,
            // LancamentosCartaoCredito and TransferenciasContas are gone.
            migrationBuilder.DropTable(
                name: "CentroCustos");

            // PlanosFinanceiros references only itself through PaiId, which does not block
            // dropping the whole table, and every other table that references it is already gone.
            migrationBuilder.DropTable(
                name: "PlanosFinanceiros");

            // TitulosPagar is dropped after its parcels, rateios, retencoes and
            // LancamentosCartaoCredito, and before Credores, Documentos and Titularidades.
            migrationBuilder.DropTable(
                name: "TitulosPagar");

            migrationBuilder.DropTable(
                name: "TitulosReceber");

            // ContasBanco is dropped only after the six tables that reference it: CartoesCredito,
            // LancamentosConciliados, MovimentacoesFinanceiras, TransferenciasContas and both
            // Baixas tables.
            migrationBuilder.DropTable(
                name: "ContasBanco");

            migrationBuilder.DropTable(
                name: "ContasCaixas");

            // Projetos follows Planejamentos and TarefasProjeto, its two children.
            migrationBuilder.DropTable(
                name: "Projetos");

            migrationBuilder.DropTable(
                name: "UnidadesMedida");

            migrationBuilder.DropTable(
                name: "Credores");

            migrationBuilder.DropTable(
                name: "Clientes");

            // Documentos waits for both title tables, MovimentacoesFinanceiras and
            // TransferenciasContas.
            migrationBuilder.DropTable(
                name: "Documentos");

            // Bancos follows ContasBanco and CartoesCredito, the two tables that reference it.
            migrationBuilder.DropTable(
                name: "Bancos");

            // Titularidades goes last because ten tables reference it, and each of them is gone by
            // this point.
            migrationBuilder.DropTable(
                name: "Titularidades");
        }
    }
}
