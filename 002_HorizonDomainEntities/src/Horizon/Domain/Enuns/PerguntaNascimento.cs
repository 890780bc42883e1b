/*
 * Birth-related question kinds, starting at zero unlike the other enums.
 */
namespace Horizon.Domain.Enuns;

public enum PerguntaNascimento
{
    Idade = 0,
    DiaNascimento = 1,
    MesNascimento = 2,
    AnoNascimento = 3
}
